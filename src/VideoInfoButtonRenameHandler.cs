/*
 * Copies the name typed in an input field onto a VideoInfo button when editing ends, keeping the
 * old name for empty input. In both cases it then tells the IncrementButtonTextHandler that the
 * field is no longer in use.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles renaming of VideoInfo buttons.
/// </summary>
public class VideoInfoButtonRenameHandler : MonoBehaviour
{
    /// <summary>
    /// When the EndEdit event of the input field is called (i.e. when we press Enter or Tab),
    /// update the text of the VideoInfo button.
    /// </summary>
    public void UpdateText()
    {
        // If the string is empty, keep the current text of the VideoInfo button.
        if (inputFieldText.text == "")
        {
            videoInfoButtonText.text = videoInfoButtonText.text;
        }
        else
        {
            videoInfoButtonText.text = inputFieldText.text;
        }

        // Cleared on both paths, so the flag is reset even when the name is kept.
        incrementButtonTextHandler.inputFieldIsInUse = false; // No longer editing text.
    }

    [SerializeField]
    private Text videoInfoButtonText; // The text element of the VideoInfo button.
    [SerializeField]
    private Text inputFieldText; // The text element of the Name field input field.
    [SerializeField]
    private IncrementButtonTextHandler incrementButtonTextHandler; // The IncrementButtonTextHandler component.
}
