/*
 * Wraps one instantiated list item, either a video playlist entry or a music entry, and wires its
 * label, selection colours, volume slider and child controls. The constructor copies references
 * from the VideoInfoListItem and captures the button's starting colours, so HighlightSelected and
 * ResetColors switch between those defaults and the item's selected colours. Every slider change
 * updates the volume icons and is also forwarded by file path, either to VideoPanelController or
 * to PlaylistController. The remove button and input field listeners are attached afterwards by
 * the owner through SetRemoveListener and AddEndEditListener.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
[Serializable]
public class VideoInfoButton 
{
    public RectTransform RectTransform { get; private set; }
    public UnityEngine.UI.Button Button { get; private set; }

    public VideoScreenTransparency VideoScreenTransparency { get; private set; }

    public int playlistUniqueId = -1;
    public Slider volumeSlider { get; private set; }

    // Icons for volume controll
    public GameObject FullVolumeIcon { get; private set; }
    public GameObject HalfVolumeIcon { get; private set; }
    public GameObject MuteIcon { get; private set; }

    UnityEngine.UI.ColorBlock defaultColors;
    Color selectedColor;
    Color selectedHighlighColor;
    public UnityEngine.UI.Button.ButtonClickedEvent RemoveButtonOnClick { get; private set; }
    //Label prefab text object
    Text labelText;
    public string Label { get; private set; }
    //videoAsset path
    public string FilePath { get; private set; }

    public VideoInfoButton(VideoInfoListItem newVideoInfoListItem, VideoPanelController newVideoPanelContoller, PlaylistController newPlaylistController, VideoScreenTransparency newVideoScreenTransparency, string newLabel, string newFilePath, int newPlaylistUniqueId)
    {
        Button = newVideoInfoListItem.button;
        VideoScreenTransparency = newVideoScreenTransparency;
        playlistUniqueId = newPlaylistUniqueId;
        Label = newLabel;
        FilePath = newFilePath;

        // The colours are captured before any highlight is applied, so ResetColors restores
        // exactly this block.
        defaultColors = newVideoInfoListItem.button.colors;
        RectTransform = newVideoInfoListItem.GetComponent<RectTransform>();

        labelText = newVideoInfoListItem.fileNameText;
        if (labelText)
        {
            labelText.text = newLabel;
        }
        else
        {
            Debug.LogError("Could not find labelText on " + newVideoInfoListItem.name);
        }

        FullVolumeIcon = newVideoInfoListItem.FullVolumeIcon;
        HalfVolumeIcon= newVideoInfoListItem.HalfVolumeIcon;
        MuteIcon = newVideoInfoListItem.MuteIcon;

        selectedColor = newVideoInfoListItem.activeColour;
        selectedHighlighColor = newVideoInfoListItem.selectedHighlighColor;

        volumeSlider = newVideoInfoListItem.slider;
        if (volumeSlider)
        {
            volumeSlider.onValueChanged.AddListener(UpdateVolumeIcon);//update audio icons when the value of a volume slider has changed
            // The instantiated prefab's name, including Unity's "(Clone)" suffix, decides where
            // volume changes go. Any other name throws, and renaming either prefab would reach
            // that exception.
            if (Button.name == "Video Playlist item(Clone)")
            {
                // newFilePath is captured by the lambda, so each volume change targets the path
                // the item was built with, not a later one.
                volumeSlider.onValueChanged.AddListener(delegate (float newValue) { newVideoPanelContoller.SetVolume(newFilePath, newValue); });//when slider value is changed call the set volume function in VideoPanelController
            }
            else if (Button.name == "Music Info Button(Clone)")
            {
                volumeSlider.onValueChanged.AddListener(delegate (float newValue) { newPlaylistController.AdjustMusicVolume(newFilePath, newValue); });//when slider value is changed call the adjust volume function in PlaylistController
            }
            else
            {
                throw new NotImplementedException("Info Button Name Not Recognized");
            }
            
        }
        else
        {
            Debug.LogError("Could not find volumeSlider on " + newVideoInfoListItem.name);
        }

    }
    
    public void ResetColors()
    {
        Button.colors = defaultColors;
    }

    public void HighlightSelected()
    {
        // ColorBlock is a struct, so changing this copy leaves the stored defaults untouched.
        var newColors = defaultColors;
	    newColors.normalColor = selectedColor;
        newColors.highlightedColor = selectedHighlighColor;
        Button.colors = newColors;
    }

    public void UpdateVolumeIcon(float newSliderVal)
    {
        // All three icons are hidden first so that exactly one ends up active.
        FullVolumeIcon.SetActive(false);
        HalfVolumeIcon.SetActive(false);
        MuteIcon.SetActive(false);
        // Example thresholds: 0.8 shows the full icon, 0.5 and 0.3 show the half icon, and 0.025
        // or below, including 0, shows the mute icon.
        if (newSliderVal > 0.5f) //volume of at least half
        {
            FullVolumeIcon.SetActive(true);
        }
        else if (newSliderVal > 0.025f && newSliderVal <= 0.5f) //volume with at least1/40th of volume
        {
            HalfVolumeIcon.SetActive(true);
        }
        else//muted
        {
            MuteIcon.SetActive(true);
        }
    }
    //listeners for this specialized button
    public void SetRemoveListener(UnityAction buttonListener)
    {
        // Searches the children, including inactive ones, for a Button named "Remove Button" other
        // than the item's own button. Only the first match gets the listener, and
        // RemoveButtonOnClick stays unset if no child matches.
        UnityEngine.UI.Button[] myButtons = this.Button.GetComponentsInChildren<UnityEngine.UI.Button>(true);
        for (int i = 0; i < myButtons.Length; i++)
        {
            if (myButtons[i] != this.Button && myButtons[i].name == "Remove Button")
            {
                myButtons[i].onClick.AddListener(buttonListener);
                RemoveButtonOnClick = myButtons[i].onClick;
                break;
            }
        }
    }

    public void AddClickListener(UnityAction listenerAction)
    {
        Button.onClick.AddListener(listenerAction);
    }

    public void SetLabel(string newLabel)
    {
        // This assumes the list item supplied a label Text; the constructor only logs when one is
        // missing.
        labelText.text = newLabel;
    }

    //add on end edit listeners to the specialized button
    public void AddEndEditListener(UnityAction<string> inputFieldListner)
    {
        // This takes the first InputField among the children, including inactive ones. If there is
        // none, the listener is simply not added.
        var removalInputfield = Button.GetComponentInChildren<InputField>(true);
        if (removalInputfield)
        {
            removalInputfield.onEndEdit.AddListener(inputFieldListner);
        }
    }
}
