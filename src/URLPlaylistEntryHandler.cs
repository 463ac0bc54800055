/*
 * Checks a web video URL by loading it into a test panel and, half a second later, reading the
 * static error flag on ModalPanelLog. On success it records the URL and its duration, hands the
 * URL to the main video controller and closes the input panel. On failure it shows a message and
 * clears the flag when the user presses OK.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class URLPlaylistEntryHandler : MonoBehaviour
{
    [SerializeField]
    private InputField urlInputField;

    [SerializeField]
    private GameObject urlInputPanel;

    [SerializeField]
    private VideoPanelController videoPanelController;

    [SerializeField]
    private VideoPanel testVideoPanel;

    [SerializeField]
    private Button webVideoButton;

    [SerializeField]
    private EditorUIControl editorUIControl;

    /// <summary>
    /// True from AddURLVideo until SetURLPlayer finishes, whatever the outcome.
    /// </summary>
    public static bool addingURLVideo = false;

    /// <summary>
    /// Cleared only on success or by EndURLReplacement, so it stays true after a failed
    /// replacement.
    /// </summary>
    public static bool isReplacingURL = false;

    public string addedURL;

    /// <summary>
    /// GetDuration divided by 1000, so 90000 becomes 90.
    /// </summary>
    public float addedDurationSec;


    /// <summary>
    /// A null argument means a new entry read from the input field. A non-null one replaces an
    /// existing entry's URL.
    /// </summary>
    public void AddURLVideo(string replacedURL = null)
    {
        addingURLVideo = true;

        if (replacedURL == null)
        {
            string URL = urlInputField.text;
            StartCoroutine(SetURLPlayer(URL));
        }
        else
        {
            isReplacingURL = true;
            StartCoroutine(SetURLPlayer(replacedURL, true));
        }
    }

    IEnumerator SetURLPlayer(string URL, bool isReplacement = false)
    {
        yield return new WaitForEndOfFrame();
        testVideoPanel.videoPanelHandler.SetVideo(URL);
        // Only errors flagged within this half second count as failure.
        yield return new WaitForSeconds(.5f);

        //AFTER BUFFER, IF NO ERROR DETECTED,SET THE FULL CREDENTIALS TO THE ENTRY
        if (!ModalPanelLog.errorIsDetected)
        {
            addedURL = URL;
            addedDurationSec = (testVideoPanel.videoPanelHandler.GetDuration() / 1000f);
            isReplacingURL = false;

            // The test panel is cleared and stopped before the main controller loads the same URL.
            testVideoPanel.videoPanelHandler.ClearFilePath();
            testVideoPanel.videoPanelHandler.Stop();
            videoPanelController.SetVideo(URL);
            urlInputPanel.SetActive(false);

            //reset menu states
            editorUIControl.ResetAllMenuStates();
        }
        else
        {
            if (!isReplacement)
            {
                testVideoPanel.videoPanelHandler.ClearFilePath();
                testVideoPanel.videoPanelHandler.Stop();
                ModalPanel.Instance.ShowOkMessage("This URL is not valid, please try another.", delegate
                {
                    urlInputField.text = null;
                    // The error flag stays set until the user dismisses the message.
                    ModalPanelLog.errorIsDetected = false;
                }, "OK");
            }
            else
            {
                testVideoPanel.videoPanelHandler.ClearFilePath();
                testVideoPanel.videoPanelHandler.Stop();
                // Shows at most the first 25 characters; Min keeps shorter URLs whole.
                ModalPanel.Instance.ShowOkMessage("The video from the URL: " + URL.Substring(0, Mathf.Min(25, URL.Length)) + "...  does not have a valid link. The URL may have expired or the video has been moved. Please provide a new URL link to the video.", delegate
                {
                    urlInputField.text = null;
                    // Reopens the web-video entry so a new link can be given.
                    webVideoButton.onClick.Invoke();
                    editorUIControl.ShowSelectVideoPanel();
                    ModalPanelLog.errorIsDetected = false;
                }, "OK");
            }
        }
        // Cleared right away in both branches, even while a failure message is still open.
        addingURLVideo = false;
    }

    public void EndURLReplacement()
    {
        addedURL = "none added";
        isReplacingURL = false;
    }

}
