/*
 * Shows live intellimark state for debugging: check count, playback flags, times and the marks of
 * the current mark collection. When a Text is assigned, Update writes the text into it each frame;
 * otherwise OnGUI draws it full screen with a style built on first use. Both paths use
 * debugString, so the output is the same.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class IntellimarkControllerDebug : MonoBehaviour
{
    [SerializeField] private IntellimarkController intellimarkController;
    [SerializeField] private VideoPanelController videoPanelController;
    [SerializeField] private Text text;
    private GUIStyle style;

    private void Update()
    {
        if (text != null)
        {
            text.text = debugString();
        }
    }

    private void OnGUI()
    {
        if (text != null)
        {
            return;
        }

        // The style is built once, with a font size of one twentieth of the smaller screen side;
        // for example, a 1920 × 1080 screen gives 54.
        if (style == null)
        {
            style = new GUIStyle();
            int minScreenSize = Mathf.Min(Screen.width, Screen.height);
            style.fontSize = (int)(minScreenSize / 20f);
        }

        string debugText = debugString();
        GUI.Label(new Rect(0f, 0f, Screen.width, Screen.height), debugText, style);
    }

    /// <summary>
    /// Returns one line per value. With no intellimark, or with no current panel, it returns a
    /// single status line instead.
    /// </summary>
    private string debugString()
    {
        string debugText = "";
        if (intellimarkController.intellimark == null)
        {
            debugText = "No intellimark yet";
        }
        else
        {
            var vph = videoPanelController.GetCurrent();
            if (vph != null)
            {
                debugText += $"checks: {intellimarkController.checks}\n";
                debugText += $"VideoReady: {videoPanelController.VideoReady}  IsPlaying: {videoPanelController.IsPlaying}\n";
                // The video time is divided by 1000, turning milliseconds into seconds; because
                // the divisor is an integer, the fraction is kept only if GetCurrentTime returns a
                // floating-point value.
                debugText += $"Current time: {vph.GetCurrentTime() / 1000}\nLastTime: {intellimarkController.LastTime}\n";
                debugText += $"vphTime: {intellimarkController.VphTime}\n";
                // Marks are looked up by the unique ID of the controller's current mark
                // collection. A null result is reported rather than listed; otherwise each mark is
                // listed by its ToString, and loop marks add their fire count.
                TimelineTrigger[] marks = intellimarkController.intellimark.GetMarks(videoPanelController.GetMarkCollection().UniqueID);
                if (marks == null)
                {
                    debugText += "Marks is null\n";
                }
                else
                {
                    debugText += $"Mark count: {marks.Length}\n";
                    for (int i = 0; i < marks.Length; i++)
                    {
                        debugText += marks[i].ToString() + "\n";
                        if (marks[i].Type == MarkType.Loop)
                        {
                            debugText += $"firedCount: {marks[i].firedCount}\n";
                        }
                    }
                }
            }
            else
            {
                debugText += "GetCurrentVideoPanelHandler is null\n";
            }
        }
        return debugText;
    }

}
