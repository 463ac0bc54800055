using RenderHeads.Media.AVProVideo;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VideoInfoButtonController : MonoBehaviour
{
    /// <summary>
    /// The list is static, so it is shared by every controller instance and survives scene reloads.
    /// </summary>
    public static List<VideoInfoButton> videoInfoButtons = new List<VideoInfoButton>();

    public VideoInfoListItem listItemPrefab;

    [Serializable]
    class OnVideoRemovedEvent : UnityEvent<int> { }
    [SerializeField] OnVideoRemovedEvent onVideoRemoved;

    [SerializeField] VideoPanelController videoPanelController;
    [SerializeField] PlaylistController playlistController;

    [SerializeField] IntellimarkController intellimarkController;
    [SerializeField] UiIntellimarkInfoButtonController intellimarkInfoButtonController;

    [SerializeField] Texture2D waveformImage;

    //Mirror-Mimic Buttons
    [SerializeField] Button mirrorMimicVideoInfoButton;
    [SerializeField] Button mirrorMimicWebcamInfoButton;
    //Mirror-Mimic Function Activator
    [SerializeField] MirrorMimicFunctionActivator mirrorMimicFunctionActivator;
    [SerializeField] IncrementButtonTextHandler incrementButtonTextHandler;

    //Mirror-Mimic 
    MediaPlayer currentMP;

    /// <summary>
    /// Matched against the end of the lower-case path, so the entries without a dot, "mp3" and
    /// "wav", match only as the extension.
    /// </summary>
    static public string[] audioFileExtensions = {"mp3", ".aac", ".au", ".m4a", ".wma", ".flac", "wav", ".mp2" };

    void Awake()
    {
        listItemPrefab.gameObject.SetActive(false);
    }

    //Instantiate a button from the prefab, and assign info and callbacks
    public void AddButton(string videoPath, int playlistUniqueId, VideoPanel vp)
    {
        // Copies for the closure, so the delegate keeps this call's id and path.
        int idCopy = playlistUniqueId;         
        string fileName = Path.GetFileNameWithoutExtension(videoPath);
        AddButton(
                videoPath, fileName,
                idCopy, vp,
                delegate(string value)
                {
                    intellimarkInfoButtonController.SelectButton(value);
                    intellimarkController.BroadcastSelectMarksOfCurrentVideoWithDelay(idCopy, value);
                }
        );
    }

    public void AddButton(string videoPath, string fileName, int playlistUniqueId, VideoPanel vp, UnityEngine.Events.UnityAction<string> callback)
    {
        int idCopy = playlistUniqueId;
        string videoPathCopy = videoPath;
        VideoInfoListItem newInfoButton = Instantiate(listItemPrefab);
        // Puts the copy beside the hidden prefab in the same list container, with unit scale.
        newInfoButton.transform.SetParent(listItemPrefab.transform.parent);
        newInfoButton.transform.position = listItemPrefab.transform.position;
        newInfoButton.transform.localScale = Vector3.one;
        newInfoButton.gameObject.SetActive(true);

        PopulateListItemInfo(newInfoButton, videoPathCopy);

        VideoInfoButton newClickableButton = new VideoInfoButton(newInfoButton, videoPanelController, playlistController
            ,vp.videoScreenTransparency ,fileName, videoPathCopy, idCopy);
        newInfoButton.waveformImage = waveformImage;
        newClickableButton.SetRemoveListener(() => RemoveVideoInfoButton(newClickableButton));
        newClickableButton.AddEndEditListener(callback);

        newClickableButton.AddClickListener(() =>
        {
            // Clicking the item that is already loaded does not reload it. Clearing the selection
            // drops the button's highlight.
            if (videoPanelController.currentPUI != idCopy)
            {
                videoPanelController.LoadSessionVideo(videoPathCopy, idCopy);
                EventSystem.current.SetSelectedGameObject(null);
            }
        });
        videoInfoButtons.Add(newClickableButton);
        // Forces layout to rebuild now, so the new item's size and position are correct this
        // frame.
        Canvas.ForceUpdateCanvases();
    }

    private void PopulateListItemInfo(VideoInfoListItem newInfoButton, string videoPathCopy)
    {
        // currentMP points at the player of the item added last. The listener drives audio
        // detection and thumbnail generation.
        currentMP = newInfoButton.mediaPlayer;
        currentMP.Events.RemoveListener(newInfoButton.MediaPlayEventHandler);
        currentMP.Events.AddListener(newInfoButton.MediaPlayEventHandler);
        currentMP.m_VideoPath = videoPathCopy;
    }


    public void SetButtonToMirrorMimic(string videoPathCopy)
    {
        // Child indices come from the mirror button's layout: 9 is remove, 0 the preview image, 1
        // the placeholder text.
        mirrorMimicVideoInfoButton.transform.GetChild(9).gameObject.SetActive(true); //Enable remove button
        // The path goes on the prefab's media player, not on a new list item.
        PopulateListItemInfo(listItemPrefab, videoPathCopy); //Store the video path and media player in the video info button
        mirrorMimicVideoInfoButton.transform.GetChild(0).gameObject.SetActive(true); //Enable background image
        mirrorMimicVideoInfoButton.transform.GetChild(1).gameObject.SetActive(false); //Disable video replacement text
    }

    //Remove all the previously instantiated prefabs
    public void RemoveAll()
    {
        // Goes backwards because each remove callback takes its button out of the list.
        for (int i = videoInfoButtons.Count - 1; i >= 0; i--)
        {
            videoInfoButtons[i].RemoveButtonOnClick.Invoke();
        }
    }


    public void RemoveVideoInfoButton(VideoInfoButton videoInfoButton) //Remove the button from VIBC
    {
        videoInfoButtons.Remove(videoInfoButton);
        Destroy(videoInfoButton.Button.gameObject);
        if (onVideoRemoved != null)
        {
            // Passes the playlist id so listeners can drop the matching playlist entry.
            onVideoRemoved.Invoke(videoInfoButton.playlistUniqueId);
        }
    }

    public void HandleMirrorMimicRemoveButton(bool playlistPresent)
    {
        if (playlistPresent) //Check to see if there are videos remaining to populate background video
        {
            SetButtonToMirrorMimic(videoInfoButtons[0].FilePath);
        } 
        else //Reset to default 
        {
            // Index 0 is the background video slot that mirror mode uses.
            videoPanelController.RemoveVideo(0);
            mirrorMimicVideoInfoButton.transform.GetChild(9).gameObject.SetActive(false); // Disable remove button -don't need to show it if pristine
            mirrorMimicVideoInfoButton.transform.GetChild(3).GetComponent<Text>().text = "Background Video"; //Reset text from video name to default value
            mirrorMimicVideoInfoButton.transform.GetChild(0).GetComponent<RawImage>().texture = null; //Remove video preview image
            mirrorMimicVideoInfoButton.transform.GetChild(0).gameObject.SetActive(false); // Disable background image
            mirrorMimicVideoInfoButton.transform.GetChild(1).gameObject.SetActive(true); //Enable video replacement text
        }
    }

    public void SetCurrentlyPlayingButton(string videoPath, int playlistUniqueId, VideoPanel vp)
    {
        for (int i = 0; i < videoInfoButtons.Count; i++)
        {
            if (videoInfoButtons[i].FilePath == videoPath)
            {
                int id = videoInfoButtons[i].playlistUniqueId;
            }
        }
    }

    /// <param name="videoPath"></param>
    /// <param name="playlistUniqueId">
    /// Specifying -1 in this parameter will return the first match for the video path
    /// Specifying any other number will return the exact match
    /// </param>
    /// <returns></returns>
    public VideoInfoButton GetVideoInfoButtonFromPath(string videoPath, int playlistUniqueId = -1)
    {
        for (int i = 0; i < videoInfoButtons.Count; i++)
        {
            if (videoInfoButtons[i].FilePath == videoPath)
            {
                // With -1, the first button with this path is returned, even where the same file
                // is in the list twice.
                if (playlistUniqueId == -1)
                {
                    return videoInfoButtons[i];
                }
                else if (playlistUniqueId == videoInfoButtons[i].playlistUniqueId)
                {
                    return videoInfoButtons[i];
                }
            }
        }
        return null;
    }

    /// <param name="value"> the new name of the current button </param>
    public void ChangeCurrentButtonLabel(string videoPath, string value)
    {
        for (int i = 0; i < videoInfoButtons.Count; i++)
        {
            // Every button with this path is renamed, duplicates included.
            if (videoInfoButtons[i].FilePath == videoPath)
            {
                videoInfoButtons[i].SetLabel(value);
            }
        }
    }

    public void SetFocusToRenameInputPanel(InputField inputField)
    {
        inputField.ActivateInputField();
        // Marks the input field as busy so the increment handler knows text entry is active.
        incrementButtonTextHandler.inputFieldIsInUse = true;
    }

}
