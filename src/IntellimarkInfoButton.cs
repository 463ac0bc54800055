using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


/// <summary>
/// One entry in the mark list. Removing the entry destroys its GameObject after the callback given
/// by the caller has run.
/// </summary>
public class IntellimarkInfoButton : MonoBehaviour
{
    [SerializeField] private Image iconImage;
    [SerializeField] private Text information;
    [SerializeField] private Text fileName;
    [SerializeField] private Button removeButton;
    [SerializeField] private Button editButton;


    /// <summary>
    /// The mark's time in seconds, used as the lookup key. Two marks at the same time could not be
    /// told apart.
    /// </summary>
    public float markTime = 0.0f; /* Used as "key" for searching mark information */


    // Set props via public method
    public void Set(Sprite icon, float mTime, float val, int repeatCount, string name, MarkType markType, UnityAction onConfirmRemovalOverride, UnityAction onClickEditOverride)
    {
        this.iconImage.sprite = icon;
        this.markTime = mTime;

        string info;

        switch (markType)
        {
            case MarkType.SimpleZoom:
                info = val.ToString() + "x speed\n" + "At: " + DateFromTime(mTime);
                break;
            case MarkType.VariableZoom:
                info = val.ToString() + "x zoom";
                break;
            case MarkType.ZoomToDefault:
                info = "Crop & Zoom " + "\n" + "At: " + DateFromTime(mTime);
                break;
            case MarkType.JumpForward:
                info = "Start: " + DateFromTime(mTime) + "\nEnd: " + DateFromTime(val);
                break;
            // Both branches produce the same text and the same 0.75 line spacing for any repeat
            // count.
            case MarkType.Loop:
                if (repeatCount == 1)
                {
                    this.information.lineSpacing = .75f;
                    info = "Start: " + DateFromTime(mTime) + "\nEnd: " + DateFromTime(val) + "\nLooping: " + repeatCount + "x";
                }
                else
                {
                    this.information.lineSpacing = .75f;
                    info = "Start: " + DateFromTime(mTime) + "\nEnd: " + DateFromTime(val) + "\nLooping: " + repeatCount + "x";
                }
                break;
            case MarkType.Annotation:
                info = "At: " + DateFromTime(mTime);
                break;
            default:
                throw new NotImplementedException(markType.ToString());
        }

        this.information.text = info;

        this.fileName.text = name;

        // We want to call a function that is different on each type of button (Mark or Flag), 
        // thus the base button does not override either say onClick functions directly.

        this.removeButton.onClick.RemoveAllListeners();

        // Only the remove listeners are cleared. Calling Set again adds another edit listener on
        // top of the existing ones.
        if (onConfirmRemovalOverride != null)
            this.removeButton.onClick.AddListener(onConfirmRemovalOverride);

        if (onClickEditOverride != null)
            this.editButton.onClick.AddListener(onClickEditOverride);

        // We want buttons to do a universal thing at the same time though
        this.removeButton.onClick.AddListener(() => Destroy(this.gameObject));
    }


    /// <summary>
    /// Times under an hour are shown as mm:ss.dd. The decimal part is milliseconds divided by 10
    /// using integer division, padded to two digits. For example, 65.05 s gives 01:05.05. From one
    /// hour up, TimeFormatter.TimeAsDecimalString is used.
    /// </summary>
    private string DateFromTime(float time)
    {
        TimeSpan ts = TimeSpan.FromMilliseconds(time * 1000f);

        string timeString;
        if (ts.Hours > 0)
        {
            timeString = TimeFormatter.TimeAsDecimalString(time, false);
        }
        else
        {
            // get the decimal from "Milliseconds" if the video is too small to have proper decimal
            float milliSeconds = ts.Milliseconds/10;
            string decimalTimestring = "." + ((int)milliSeconds).ToString("00");

            string resultMinute = "";
            if (ts.Minutes < 10)
            {
                resultMinute = "0" + ts.Minutes.ToString() + ":";
            }
            else
            {
                resultMinute = ts.Minutes.ToString() + ":";
            }

            string resultSecond = "";
            if (ts.Seconds < 10)
            {
                resultSecond = "0" + ts.Seconds.ToString();
            } else
            {
                resultSecond = ts.Seconds.ToString();
            }

            timeString = resultMinute + resultSecond + decimalTimestring;
        }
        return timeString;
    }

    /* This function exists so the button can get removed during video change*/
    public void RemoveButton()
    {
        this.removeButton.onClick.Invoke();
    }

    public void UpdateVideoNameText(string videoName)
    {
        this.fileName.text = videoName;
    }

    private void DestroyButton()
    {
        Destroy(this.gameObject);
    }
}
