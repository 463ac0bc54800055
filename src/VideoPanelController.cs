/*
 * Plays a playlist of media files and webcam streams on a set of video panels. It keeps a seek
 * slider and a time counter in step with one reference player, and it crops or scales the video
 * screen. New entries reach the playlist through AddVideoToPlaylist. The first entry, and each
 * later selection, goes through PlayVideoFromPlaylist, which unloads panel 0 and after a short
 * delay calls the private SetVideo to fill the first free active panel. Media player events from
 * panel 0 refresh the seek bar when metadata arrives, apply jump marks at the start of a clip and
 * move the playlist on when a clip finishes. playlistPosition indexes the playing entry and is
 * kept in step when entries are removed or reordered.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using RenderHeads.Media.AVProVideo;

/// <summary>
/// Sets the video on the menu GUI and on the 3d screen
/// </summary>
public class VideoPanelController : MonoBehaviour
{
//--------------------------------------public variables--------------------------------------------//

    [SerializeField]
    public VideoPanel[] videoPanels;

    /// <summary>
    /// Index 2 is the button hidden while an audio file plays; every button here is enabled or
    /// disabled together by DefineMaxLengthVideoHandler.
    /// </summary>
    [SerializeField]
    private Button[] intellimarkButtons;

    [SerializeField]
    private Button soundtrackAddMusicButton;

    [SerializeField]
    private VideoInfoButtonController videoInfoButtonController;

    [SerializeField]
    private PlaylistController playlistController;

	[SerializeField]
    private UnityEvent onFirstVideoSelected = new UnityEvent();

    [SerializeField]
    private UnityEvent onSecondVideoSelected = new UnityEvent();

//---------------------------------private variables------------------------------------------------//

    private float currentTime;

    /// <summary>
    /// Number of active panel displays counted by the last call to the private SetVideo; it starts
    /// at 1 in Awake, and RemoveVideo picks its branch on whether it is 1.
    /// </summary>
    private int _screenCount;
    /// <summary>
    /// Playback order of the entries; playlistPosition is an index into this list.
    /// </summary>
    private List<PlayListItem> playlist = new List<PlayListItem>();
    /// <summary>
    /// Webcam textures created by the public SetVideo, looked up by name when a webcam entry is
    /// shown and matched by their ToString text when a panel is cleared.
    /// </summary>
    private List<WebCamTexture> webcamTextures = new List<WebCamTexture>();

	/// <summary>
	/// A struct copy of the entry whose uid was last passed to the private SetVideo; its
	/// markCollection feeds GetMarkCollection, and while it is still the default value that
	/// collection is null.
	/// </summary>
	private PlayListItem currentlyPlayingPlaylistItem;

    /// <summary>
    /// Index in playlist of the playing entry, wrapped by NextVideo and PreviousVideo and adjusted
    /// by RemoveVideo and UpdateVideoPlaylist.
    /// </summary>
    public int playlistPosition = 0;
    /// <summary>
    /// Next uid handed out by the public SetVideo, which raises it by one on each call.
    /// </summary>
    public int playlistUniqueId = 0;
    private int panelIndex = 0;

    //set to true when a newly set video is ready
    public bool VideoReady = false;
    /// <summary>
    /// Texture that panel 0 shows when empty, captured in Awake; a panel counts as free only while
    /// its default texture is this one or null.
    /// </summary>
    private Texture videoPanelDefaultTexture;
    private Vector2 videoMaskDefaultSize;

    /// <summary>
    /// Uid of the last file entry loaded into a panel; webcam entries do not set it.
    /// </summary>
    public int currentPUI;

    private bool doOnce = false;

    /// <summary>
    /// Reference player for the slider, the counter and IncrementTime; its current time is read
    /// each frame while playing.
    /// </summary>
    public VideoPanelHandler maxLengthVideoPanelHandler;

    //-------------------------Slider Accessors-------------------------------//
    [HideInInspector]
    public float maxCounterTime;

    [SerializeField]
    private Slider seekSlider;
    public Slider SeekSlider
    {
        get
        {
            return seekSlider;
        }
    }

    [SerializeField]
    private Text videoTimeCounter;
    public Text VideoTimeCounter
    {
        get
        {
            return videoTimeCounter;
        }
    }


//----------------------------Accessors-----------------------------------//

    public int ScreenCount
    {
        get
        {
            return _screenCount;
        }
    }

    /// <summary>
    /// True only when a newly set video has reported ready and playback is on.
    /// </summary>
    public bool CanApplyMarks
    {
        get
        {
            return VideoReady && IsPlaying;
        }
    }

//----------------------------Unity Serializable Fields-------------------//

    [SerializeField]
    private bool debugOn;

    [SerializeField]
    private UnityEvent onNoVideosLoaded;

    [SerializeField]
    private Toggle playPauseToggle;

    [SerializeField]
    private Image loadingIcon;

    [SerializeField]
    private Image scrubTimeDisplay;

    [SerializeField]
    private Text scrubTimeDisplayText;

    [SerializeField]
    private Canvas mainCanvas;

    [SerializeField]
    private GameObject videoPanel1;

    [SerializeField]
    private Button nextVideoButton;

    [SerializeField]
    private Button previousVideoButton;

    [SerializeField]
    private Button addVideoApplyButton;

    [SerializeField]
    private AddressContainer[] addressContainers;

    [SerializeField]
    private URLPlaylistEntryHandler urlPlaylistEntryHandler;

    [SerializeField]
    private EditorUIControl editorUIControl;

    [SerializeField]
    private IntellimarkController intellimarkController;

    [SerializeField]
    private RawImage audioFileImage;

    [SerializeField]
    private GameObject uiConfirmDialoguePanel;

//-------------------------Events and Delegates----------------------------//

    [System.Serializable]
    public class OnVideoSetEvent : UnityEvent<string, int, VideoPanel> { }

    /// <summary>
    /// Invoked by the public SetVideo with the path, the uid it hands out and panel 0;
    /// onVideoSentToPanel is invoked by the private SetVideo with the panel that actually received
    /// the entry.
    /// </summary>
    public OnVideoSetEvent onVideoSet;
    public OnVideoSetEvent onVideoSentToPanel;

//--------------------------------------Struct-----------------------------//

    [System.Serializable]
    private struct PlayListItem
    {
        /// <summary>
        /// Entries are matched by uid together with fileName in LoadSessionVideo, and by uid alone
        /// when the current item is chosen or an entry is removed.
        /// </summary>
        public string fileName { get; private set; }
        public int uid { get; private set; }

        public MediaClip markCollection { get; set; }

        public PlayListItem(string fileName, int uid, MediaClip markCollection) {
            this.fileName = fileName;
            this.uid = uid;
            this.markCollection = markCollection;
        }
    }

//------------------------------Functions------------------------------//

    private void Awake()
    {
        // Listeners are cleared before panel 0's handler is added, so HandleMediaPlayerEvent is
        // not registered twice by this class; the default texture is read before any video can
        // replace it.
        _screenCount = 1;

        DefineVideoHandlerEvents();
        DefineMediaPlayerEvents();
        videoPanelDefaultTexture = videoPanels[0].displayUGui._defaultTexture;
        if (videoPanels[0].maskRect) {
            videoMaskDefaultSize = videoPanels[0].maskRect.sizeDelta;
        }
    }

//--------------------------Video Functions-----------------------------//

    public void ApplyVideo(string filePath)
    {
        // The filePath argument is not used as passed: when the first address container is
        // visible, its text becomes the path; otherwise the URL handler adds the entry. Both paths
        // close the menus afterwards.
        if (addressContainers[0].gameObject.activeSelf)
        { //place video on main screen
            filePath = addressContainers[0].to.text;
            SetVideo(filePath);
            editorUIControl.ResetAllMenuStates();
        }
        else
        {
            urlPlaylistEntryHandler.AddURLVideo();
            editorUIControl.ResetAllMenuStates();
        }

    }

    /// <summary>
    /// With one argument this overload is chosen; the two-argument call in LoadVideoFromPlaylist
    /// goes to the private SetVideo instead.
    /// </summary>
    public void SetVideo(string filePath = null)
    {
        // A webcam entry's texture is named as its file name follows "Webcam Stream:".
        if (filePath != null && filePath.StartsWith("Webcam Stream:"))
        {
            // deviceName skips one character more than name, so "Webcam Stream: Cam" gives name "
            // Cam" and deviceName "Cam"; the private SetVideo finds the texture by comparing name
            // with the same substring of the path.
            webcamTextures.Add(new WebCamTexture
            {
                name = filePath.Substring("Webcam Stream:".Length),
                deviceName = filePath.Substring("Webcam Stream: ".Length)
            });
        }
        // Listeners get the uid before the increment below, so the first call passes 0, the next
        // 1, and so on, as long as the public field is not changed elsewhere.
        if (onVideoSet != null) onVideoSet.Invoke(filePath, playlistUniqueId, videoPanels[0]);

        panelIndex = 0;
        playlistUniqueId++;
    }

    public VideoPanelHandler GetMaxLengthVideoPaneHandler()
    {
        // panelIndex is only ever set to 0 here, so with at least one panel this returns the
        // reference handler, which may itself be null.
        if (panelIndex >= 0 && panelIndex < videoPanels.Length)
        {
            return maxLengthVideoPanelHandler;
        }
        return null;
    }

    public MediaClip GetMarkCollection()
    {
        // Reads the copied current entry; before any entry has been made current this is the
        // struct default, whose markCollection is null.
        return currentlyPlayingPlaylistItem.markCollection;
    }

    // The current video's panel handler, null until a video is set.
    public VideoPanelHandler GetCurrent()
    {
        return GetMarkCollection() == null ? null : GetMaxLengthVideoPaneHandler();
    }

    public void AddVideoToPlaylist(string clipPath, int playlistUniqueId, MediaClip markCollection)
    {
        // The controller is told the entry's list index, Count - 1 after the add. The first entry
        // starts playback at position 0, and the second raises onSecondVideoSelected. Later
        // additions only join the list.
        playlist.Add(new PlayListItem(clipPath, playlistUniqueId, markCollection));
        playlistController.SetVideo(clipPath, playlistUniqueId, playlist.Count - 1);
        if (playlist.Count == 1)
        {
            onFirstVideoSelected.Invoke();
            playlistPosition = 0;
            PlayVideoFromPlaylist(clipPath, playlistUniqueId);
        }
        if (playlist.Count == 2)
        {
            onSecondVideoSelected.Invoke();
        }
    }

    public void SetVideoScreenScale(float scale)
    {
        // Stretches videoPanel1 to fill its parent with zero offsets, undoing any crop layout,
        // then scales every panel's screen in x and y by the factor.
        RectTransform rectTransform = videoPanel1.GetComponent<RectTransform>();

        rectTransform.anchorMin = new Vector2(0f, 0f);
        rectTransform.anchorMax = new Vector2(1f, 1f);
        rectTransform.offsetMin = new Vector2(0.0f, 0.0f);
        rectTransform.offsetMax = new Vector2(0f, 0f);
        rectTransform.pivot = new Vector2(0.5f, 0.5f);
        for (int i = 0; i < videoPanels.Length; i++) {
			videoPanels[i].videoScreenTransparency.transform.localScale = new Vector3(scale, scale, 1f);
		}
    }

    public void SetVideoScreenCropValues(float[] values) {
        // All four values at zero means no crop, so the plain full-size layout is restored
        // instead.
        if (values[0] == 0f && values[1] == 0f && values[2] == 0f && values[3] == 0f) {
            SetVideoScreenScale(1f);
            return;
        }
        // Resetting the scale first makes scaleMultiplier below start from 1 rather than build on
        // a previous crop.
        videoPanel1.transform.localScale = Vector3.one;

        RectTransform rectTransform = videoPanel1.GetComponent<RectTransform>();
        RectTransform parentRectTransform = videoPanel1.transform.parent.GetComponent<RectTransform>();

        rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
        rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
        rectTransform.pivot = new Vector2(0.5f, 0.5f);

        // The values act as edge offsets: [3] left, [2] bottom, [1] right and [0] top, with
        // negative right and top values shrinking the area. On a 1000x500 parent,
        // [-125,-250,125,250] leaves 500x250 showing, centred at (500,250).
        Vector2 screenShowing = new Vector2( parentRectTransform.sizeDelta.x - (-values[1] + values[3]), parentRectTransform.sizeDelta.y - (-values[0] + values[2]) );
        Vector2 cropOffsetCenter = new Vector2(values[3] + screenShowing.x / 2, values[2] + screenShowing.y / 2);

        rectTransform.sizeDelta = parentRectTransform.sizeDelta;
        float screenShowingApectRatio = screenShowing.x / screenShowing.y;
        float parentApectRatio = parentRectTransform.sizeDelta.x / parentRectTransform.sizeDelta.y;

        float scaleMultiplier;
        // Scales by the axis that fills the parent first. In the example both aspect ratios are 2,
        // so the y branch gives 500/250 = 2, doubling the video.
        if (screenShowingApectRatio > parentApectRatio) {
            scaleMultiplier = rectTransform.localScale.x * (parentRectTransform.sizeDelta.x / screenShowing.x);
        } else {
            scaleMultiplier = rectTransform.localScale.y * (parentRectTransform.sizeDelta.y / screenShowing.y);
        }

        rectTransform.localScale = new Vector3(scaleMultiplier, scaleMultiplier, 1f);
        // Moves the shown area's centre to the parent's centre, scaled. In the example the centre
        // already matches, so the position is 0; with [0,-500,0,0] on 1000x500 the scale is 1 and
        // x moves by 250.
        rectTransform.anchoredPosition3D = new Vector3(-(cropOffsetCenter.x - parentRectTransform.sizeDelta.x / 2) * (scaleMultiplier), -(cropOffsetCenter.y - parentRectTransform.sizeDelta.y / 2) * (scaleMultiplier), 0f);
	}

	/// <summary>
	/// Same as LoadSessionVideo: does nothing unless an entry matches both name and uid.
	/// </summary>
	public void ChangePlaylistVideo(string fileName, int uid) {
		LoadSessionVideo(fileName, uid);
	}

    // The delayed load last started: a newer one or removing the last entry stops it.
    private Coroutine playlistLoad;

    /// <summary>
    /// Clears panel 0 before the next entry loads. A webcam texture is found by comparing Unity's
    /// "name (Type)" ToString text with the panel's default texture, and is taken off the panel.
    /// </summary>
    private void PlayVideoFromPlaylist(string fileName, int uid) {
        videoPanels[0].videoPanelHandler.Unload();

        for (int i = 0; i < webcamTextures.Count; i++)
        {
            if ((videoPanels[0].displayUGui._defaultTexture != videoPanelDefaultTexture)
                && webcamTextures[i] != null && webcamTextures[i].name + " (UnityEngine.WebCamTexture)" == videoPanels[0].displayUGui._defaultTexture.ToString())
            {
                WebCamDisplay.Clear(videoPanels[0], webcamTextures[i]);
            }
        }
        videoPanels[0].videoScreenTransparency.gameObject.SetActive(true);

        // Stopping the pending load first means only the latest request reaches SetVideo, even if
        // several selections come within a few frames.
        if (playlistLoad != null) StopCoroutine(playlistLoad);
        playlistLoad = StartCoroutine(LoadVideoFromPlaylist(fileName, uid));
    }

    /// <summary>
    /// The new entry is set six end-of-frame waits after the unload in PlayVideoFromPlaylist; a
    /// newer request inside that window replaces this coroutine.
    /// </summary>
    private IEnumerator LoadVideoFromPlaylist(string fileName, int uid) {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		SetVideo(fileName, uid);
	}

    /// <summary>
    /// Takes the first entry whose name and uid both match, makes it the current position and plays
    /// it; with no match nothing changes.
    /// </summary>
    public void LoadSessionVideo(string fileName, int uid) {
        for (int i = 0; i < playlist.Count; i++) {
			if (playlist[i].fileName == fileName) {
                if (playlist[i].uid == uid) {
                    playlistPosition = i;
                    PlayVideoFromPlaylist(fileName, uid);
                    return;
                }
            }
		}
    }

//-------------------------------------------------------------Multiple Videos-------------------------------------------------------------//
	private int SetVideo(string fileName, int uid)
    {

        // Makes the entry with this uid current and fills the first active, empty panel whose
        // texture is the default or null: a webcam texture for webcam entries, otherwise the file
        // through its handler. It then refreshes the seek bar and returns the filled panel's
        // index, or 0 if none was filled.
        int screensTriggered = 0; //number of video screens triggered. this sets the _screenCount at the end of the function
        int currentPanel = 0;

        // A path shorter than the prefix keeps the "0" placeholder and so never counts as a webcam
        // entry.
        string webCamCheck = "0";
        if (fileName.Length >= "Webcam Stream:".Length) {
            webCamCheck = fileName.Substring(0, "Webcam Stream:".Length);
        }
        bool isWebcamVideo = false;
		if (webCamCheck == "Webcam Stream:") {
			isWebcamVideo = true;
		}

        bool hasVpPlayed = false;


        // If several entries share the uid, the last one wins; if none does, the previous current
        // item stays.
        for (int i = 0; i < playlist.Count; i++) {
			if (playlist[i].uid == uid) {
				currentlyPlayingPlaylistItem = playlist[i];
			}
		}
		for (int i = 0; i < videoPanels.Length; i++)
		{
			if (videoPanels[i].displayUGui.IsActive())
			{
                if (isWebcamVideo)
                {
                    // hasVpPlayed lets only one panel take the entry per call, and a panel that
                    // already has a file or shows another texture is skipped.
                    if (!hasVpPlayed && string.IsNullOrEmpty(videoPanels[i].videoPanelHandler.filePath) && (videoPanels[i].displayUGui._defaultTexture == videoPanelDefaultTexture || videoPanels[i].displayUGui._defaultTexture == null))
                    {
                        for (int j = 0; j < webcamTextures.Count; j++)
                        {
                            if (webcamTextures[j].name == fileName.Substring("Webcam Stream:".Length))
                            {
                                SetVideoScreenScale(1f);
                                WebCamDisplay.Set(videoPanels[i], webcamTextures[j]);
                                videoPanels[i].videoScreenTransparency.transform.SetAsLastSibling();
                                if (onVideoSentToPanel != null) onVideoSentToPanel.Invoke(fileName, uid, videoPanels[i]);
                                currentPanel = i;
                                hasVpPlayed = true;
                            }
                        }
                    }
                }
                else if (!hasVpPlayed && string.IsNullOrEmpty(videoPanels[i].videoPanelHandler.filePath))
                {
					if (videoPanels[i].displayUGui._defaultTexture == videoPanelDefaultTexture || videoPanels[i].displayUGui._defaultTexture == null)
					{
						SetVideoScreenScale(1f);

						videoPanels[i].videoPanelHandler.SetVideo(fileName);

						currentPUI = uid;

                        // The loop breaks on the first matching extension, so the audio image ends
                        // up shown, and mark button 2 hidden, only when the path ends with one of
                        // the listed extensions.
                        foreach(string ext in VideoInfoButtonController.audioFileExtensions)
                        {
                            if(videoPanels[i].videoPanelHandler.filePath.ToLowerInvariant().EndsWith(ext))
                            {
                                audioFileImage.gameObject.SetActive(true);                                
                                intellimarkButtons[2].gameObject.SetActive(false);
                                break;
                            }
                            else
                            {                                
                                audioFileImage.gameObject.SetActive(false);
                                intellimarkButtons[2].gameObject.SetActive(true);
                            }
                        }

                        // Applies the volume slider of each info button whose path equals the
                        // entry's path; if several match, the last one's value stays.
                        for(int j = 0; j < VideoInfoButtonController.videoInfoButtons.Count; j++)
                        {
                            if(VideoInfoButtonController.videoInfoButtons[j].FilePath == fileName)
                            {
                                videoPanels[i].videoPanelHandler.SetVolume(VideoInfoButtonController.videoInfoButtons[j].volumeSlider.value);
                            }
                        }

						if (onVideoSentToPanel != null) onVideoSentToPanel.Invoke(fileName, uid, videoPanels[i]);
                        currentPanel = i;
                        hasVpPlayed = true;
					}
                }

                // Counts every active display, filled or not, so ScreenCount reflects active
                // panels rather than loaded ones.
                screensTriggered++;

			}
		}

        DefineMaxLengthVideoHandler();
        _screenCount = screensTriggered;

        // Reports time 0 for the current entry's marks; the current entry's mark collection must
        // not be null here.
        playlistController.CheckTime(GetMarkCollection().UniqueID, 0f);

        return currentPanel;
    }

    /// <summary>
    /// Loads into the one panel whose display is the given one, under the same emptiness test as
    /// SetVideo, but raises no events and changes neither the current entry nor ScreenCount.
    /// </summary>
    public void SetWebcamVideo(string filePath, DisplayUGUI displayUGui)
    {
        string webCamCheck = "0";
        if (filePath.Length >= "Webcam Stream:".Length) {
            webCamCheck = filePath.Substring(0, "Webcam Stream:".Length);
        }
		bool isWebcamVideo = false;
		if (webCamCheck == "Webcam Stream:") {
			isWebcamVideo = true;
			for (int i = 0; i < videoPanels.Length; i++)
			{
				if (videoPanels[i].displayUGui == displayUGui && string.IsNullOrEmpty(videoPanels[i].videoPanelHandler.filePath) )
				{
					if (videoPanels[i].displayUGui._defaultTexture == videoPanelDefaultTexture || videoPanels[i].displayUGui._defaultTexture == null)
					{
						for (int j = 0; j < webcamTextures.Count; j++)
						{
							if (webcamTextures[j].name == filePath.Substring("Webcam Stream:".Length))
							{
								SetVideoScreenScale(1f);
								WebCamDisplay.Set(videoPanels[i], webcamTextures[j]);
							}
						}
					}
				}
			}
		} else {
			for (int i = 0; i < videoPanels.Length; i++)
			{
				if (videoPanels[i].displayUGui == displayUGui && string.IsNullOrEmpty(videoPanels[i].videoPanelHandler.filePath))
				{
					if (videoPanels[i].displayUGui._defaultTexture == videoPanelDefaultTexture || videoPanels[i].displayUGui._defaultTexture == null)
					{
						videoPanels[i].videoPanelHandler.SetVideo(filePath);
					}
				}
			}
		}
    }

    /// <summary>
    /// Removes the entry with this uid and unloads or moves playback to keep the panels and
    /// playlistPosition consistent.
    /// </summary>
    public void RemoveVideo(int uid)
	{
		// With several active screens, every entry with the uid is removed and each panel playing
		// that file is unloaded and reset to the default texture. With one screen, the branch
		// below removes a single entry and moves playback to a neighbour.
		if (ScreenCount != 1) {
			// Messy, but works to prevent out of index exception
			for (int i = playlist.Count - 1; i >= 0; i--) {
				if (playlist[i].uid == uid) {
					string fileName = playlist[i].fileName;
					playlist.Remove(playlist[i]);
                    for (int j = 0; j < videoPanels.Length; j++) {
                        if (videoPanels[j].videoPanelHandler.filePath == fileName) {
                            videoPanels[j].videoPanelHandler.Unload();
                            videoPanels[j].displayUGui._defaultTexture = videoPanelDefaultTexture;
                        }
                    }
				}
			}
			SetSeekBarSize();
			DefineMaxLengthVideoHandler();
		}
		else {
			// The playlist view is told to drop each matching file name before the list itself
			// changes.
			foreach (PlayListItem item in playlist) {
				if (item.uid == uid) {
					playlistController.RemoveVideoPlaylistEntry(item.fileName);
				}
			}
			// Only the last matching entry is removed, along with its marks, because every path
			// below ends with break.
			for (int i = playlist.Count - 1; i >= 0; i--) {
				if (playlist[i].uid == uid) {
                    intellimarkController.intellimark.RemoveMarkById(playlist[i].uid);
					playlist.Remove(playlist[i]);
					// Removing the playing entry moves playback. With [A,B,C] at position 1,
					// removing B keeps position 1 and loads C; with position 2, removing C drops
					// to 1 and loads B. An emptied list stops any pending load and blanks panel 0.
					if (i == playlistPosition) {
						if (playlist.Count > i) {
							Debug.Log("should play next");
						} else {
                            playlistPosition--;
							if (playlistPosition < 0) {
								playlistPosition = 0;
							}
							Debug.Log("should play previous");
						}
						if (playlist.Count > 0) {
							Debug.Log("setting video to: " + playlist[playlistPosition].fileName);
							LoadSessionVideo(playlist[playlistPosition].fileName, playlist[playlistPosition].uid);
						} else {
							Debug.Log("all videos removed");
							if (playlistLoad != null) StopCoroutine(playlistLoad);
							videoPanels[0].videoScreenTransparency.gameObject.SetActive(false);
							videoPanels[0].videoPanelHandler.Unload();
                            videoPanels[0].displayUGui._defaultTexture = videoPanelDefaultTexture;
						}
						break;
					} else if (i < playlistPosition) {
						playlistPosition--;
						break;
					} else {
						break;
					}
				}
			}
			SetSeekBarSize();
			DefineMaxLengthVideoHandler();
			// Listeners hear when the list becomes empty or drops back to a single entry.
			if (playlist.Count == 0) {
				onNoVideosLoaded.Invoke();
			}
			if (playlist.Count == 1) {
				onFirstVideoSelected.Invoke();
			}
		}
	}

    /// <summary>
    /// The slider range is panel 0's duration in milliseconds, while its value comes from the
    /// reference handler's current time.
    /// </summary>
    public void SetSeekBarSize()
    {
        seekSlider.maxValue = videoPanels[0].videoPanelHandler.GetDuration();
        seekSlider.value = maxLengthVideoPanelHandler.mediaPlayer.Control.GetCurrentTimeMs();
    }

    /// <summary>
    /// Copies the slider range into maxCounterTime and enables the slider and mark controls when
    /// the reference handler has a path. Otherwise it writes a zero counter and disables them.
    /// </summary>
    public void DefineMaxLengthVideoHandler()
    {
        SetSeekBarSize();

        maxCounterTime = seekSlider.maxValue;

        if (maxLengthVideoPanelHandler && maxLengthVideoPanelHandler.filePath != null)
        {
            SetVideoCounterBySlider(maxCounterTime, maxLengthVideoPanelHandler.mediaPlayer.Control.GetCurrentTimeMs());

            // A duration of 0 means the length is not known yet; the coroutine keeps polling until
            // it is.
            if (maxCounterTime == 0)
            {
                StartCoroutine(SetVideoCounterMax(maxLengthVideoPanelHandler.mediaPlayer.Control.GetCurrentTimeMs()));
            }

            seekSlider.interactable = true;

            foreach (var button in intellimarkButtons)
            {
                button.interactable = true;
            }

            soundtrackAddMusicButton.interactable = true;
        }
        else
        {
            // 3600000 ms is one hour; longer clips get the placeholder with an hours field.
            if (GetMaxLengthVideoPaneHandler().GetDuration() < 3600000f)
            {
                videoTimeCounter.text = "00:00.00 / 00:00.00";
            }
            else
            {
                videoTimeCounter.text = "00:00:00 / 00:00:00";
            }

            foreach (var button in intellimarkButtons)
            {
                button.interactable = false;
            }

            soundtrackAddMusicButton.interactable = false;

            seekSlider.value = 0f;
            seekSlider.interactable = false;
        }
    }

    /// <summary>
    /// Polls once per frame until the slider range is non-zero. The counter then shows the time
    /// passed in at the start, not the time at the end of the wait.
    /// </summary>
    private IEnumerator SetVideoCounterMax(float currentTimeMs)
    {
        while (seekSlider.maxValue == 0)
        {
            yield return new WaitForEndOfFrame();
            SetSeekBarSize();
        }
        maxCounterTime = seekSlider.maxValue;
        SetVideoCounterBySlider(maxCounterTime, currentTimeMs);
    }

    private RectTransform timeCounterContainer = null;


    /// <summary>
    /// The counter's container is found once from the text's parent and cached. It is 300 wide when
    /// the total has an hours part and 250 otherwise.
    /// </summary>
    public void SetVideoCounterBySlider(float newMaxMS, float newTimeMS)
    {
        string maxLengthStr = GetTimeString(newMaxMS);
        string currentStr = GetTimeString(newTimeMS);

        System.TimeSpan t = System.TimeSpan.FromMilliseconds(newMaxMS);

        if (timeCounterContainer == null) {
            timeCounterContainer = videoTimeCounter.transform.parent.GetComponent<RectTransform>();
        }
        if (t.Hours > 0) {
            if (timeCounterContainer) {
                Vector2 containerSize = timeCounterContainer.sizeDelta;
                containerSize.x = 300f;
                timeCounterContainer.sizeDelta = containerSize;
            }
        } else {
            if (timeCounterContainer) {
                Vector2 containerSize = timeCounterContainer.sizeDelta;
                containerSize.x = 250f;
                timeCounterContainer.sizeDelta = containerSize;
            }
        }


        videoTimeCounter.text = currentStr + " / " + maxLengthStr;
    }

    /// <summary>
    /// Formats as [h:]mm:ss.hh with hundredths truncated. For example, 83456 ms gives "01:23.45"
    /// and 3723050 ms gives "1:02:03.05". Hours are not padded, and only the hours component of the
    /// TimeSpan is used, so 25 hours prints as "1:00:00.00".
    /// </summary>
    public string GetTimeString(float ms)
    {
        System.TimeSpan t = System.TimeSpan.FromMilliseconds(ms);
        string timeString = "";
        string timeStringMS = "";

        bool hasHours = false;
        if (t.Hours > 0)
        {
            timeString = t.Hours.ToString() + ":";
            hasHours = true;
        }

        // Milliseconds 456 become 45 hundredths, and 50 ms becomes 5, padded below to "05".
        int hundredths = t.Milliseconds / 10;

        timeStringMS = hundredths.ToString();
        if (hundredths < 10)
        {
            timeStringMS = "0" + timeStringMS;
        }
        timeStringMS = "." + timeStringMS;

        string minutes = "";
        if (t.Minutes < 10)
        {
            minutes = "0" + t.Minutes.ToString() + ":";
        }
        else
        {
            minutes = t.Minutes.ToString() + ":";
        }

        string seconds = "";

        if (t.Seconds < 10)
        {
            seconds = "0" + t.Seconds.ToString();
        }
        else
        {
            seconds = t.Seconds.ToString();
        }

        if (hasHours)
        {
            return timeString + minutes + seconds + timeStringMS;
        }
        else
        {
            return minutes + seconds + timeStringMS;
        }

    }

//-------------------------------------------------------------Video Control---------------------------------------------------------//

    private bool isPlaying = false;
    /// <summary>
    /// Play state stored by SavePlayState for RestorePlayState; false until the first save.
    /// </summary>
    private bool wasPlaying = false;
    private bool isFastForwarding = false;
    private bool isRewinding = false;

    public bool IsPlaying
    {
        get { return isPlaying; }
    }

    /// <summary>
    /// Chooses between the two based on the flag set by PlayAll and PauseAll, not on what the
    /// players report.
    /// </summary>
    public void TogglePlay()
    {
        if (isPlaying)
        {
            PauseAll();
        }
        else
        {
            PlayAll();
        }
    }

    /// <summary>
    /// Stops every panel and zeroes the slider and counter; a 0 total makes the counter read
    /// "00:00.00 / 00:00.00" in the narrow container.
    /// </summary>
    public void StopAll()
    {
        if(debugOn)
        {
            Debug.Log("StopAll");
        }
        
        isPlaying = false;
        for (int i = 0; i < videoPanels.Length; i++)
        {
            videoPanels[i].videoPanelHandler.Stop();
        }

        seekSlider.value = 0f;

        SetVideoCounterBySlider(0f, 0f);
    }

    /// <summary>
    /// Unloads each loaded panel and resets its playback rate to 1, so fast-forward or rewind does
    /// not carry into the next clip, then takes webcam textures off the panels and forgets them.
    /// </summary>
    public void ClearAllVideoPanels() {
        for (int i = 0; i < videoPanels.Length; i++) {
			if (!string.IsNullOrEmpty(videoPanels[i].videoPanelHandler.filePath)) {
                videoPanels[i].videoPanelHandler.Unload();
                videoPanels[i].videoPanelHandler.mediaPlayer.Control.SetPlaybackRate(1.0f);
            }
            for (int j = 0; j < webcamTextures.Count; j++) {
                if ((videoPanels[i].displayUGui._defaultTexture != videoPanelDefaultTexture)
                    && webcamTextures[j] != null && webcamTextures[j].name + " (UnityEngine.WebCamTexture)" == videoPanels[i].displayUGui._defaultTexture.ToString()) {
                    WebCamDisplay.Clear(videoPanels[i], webcamTextures[j]);
                }
            }
		}
        webcamTextures.Clear();
        onNoVideosLoaded.Invoke();

        videoInfoButtonController.RemoveAll();
    }

    /// <summary>
    /// A panel whose duration does not exceed the slider time is not started, so panels that have
    /// already ended stay put; the music track starts as well.
    /// </summary>
    public void PlayAll()
    {
        if(debugOn)
        {
            Debug.Log("PlayAll");
        }
        
        isPlaying = true;
        for (int i = 0; i < videoPanels.Length; i++)
        {
            if (seekSlider.value < videoPanels[i].videoPanelHandler.GetDuration())
            {
                videoPanels[i].videoPanelHandler.Play();
            }
        }
        playlistController.PlayMusic();
    }

    /// <summary>
    /// Pauses every panel and the music track and clears the playing flag.
    /// </summary>
    public void PauseAll()
    {
        isPlaying = false;
        for (int i = 0; i < videoPanels.Length; i++)
        {
            videoPanels[i].videoPanelHandler.Pause();
        }
        playlistController.PauseMusic();
    }

    /// <summary>
    /// Wraps from the last entry to the first. Update disables this button and the previous one
    /// while the playlist is empty.
    /// </summary>
    public void NextVideo()
    {
        playlistPosition++;
        Debug.Log("next video selected. playlistPosition increased to: " + playlistPosition);
        if (playlistPosition >= playlist.Count)
        {
            playlistPosition = 0;
        }
        Debug.LogFormat("playListPosition: {0} new video: '{1}'", playlistPosition, playlist[playlistPosition].fileName);
        PlayVideoFromPlaylist(playlist[playlistPosition].fileName, playlist[playlistPosition].uid);
    }

    /// <summary>
    /// Wraps from the first entry to the last.
    /// </summary>
    public void PreviousVideo()
    {
        playlistPosition--;
        Debug.Log("previous video selected. playlistPosition increased to: " + playlistPosition);
        if (playlistPosition < 0)
        {
            playlistPosition = playlist.Count - 1;
        }
        Debug.LogFormat("playListPosition: {0} new video: '{1}'", playlistPosition, playlist[playlistPosition].fileName);
        PlayVideoFromPlaylist(playlist[playlistPosition].fileName, playlist[playlistPosition].uid);
    }

    public void IncrementForward()
    {
        float increment = 1000f;

        IncrementTime(increment);
    }

    public void IncrementBackward()
    {
        float increment = -1000f;

        IncrementTime(increment);
    }

    /// <summary>
    /// Shift shrinks the one-second step to 100 ms. A target below 0 seeks to 0, so at 500 ms a
    /// step back lands on 0. A target at or past the reference duration is ignored rather than
    /// clamped.
    /// </summary>
    public void IncrementTime(float incrementAmount)
    {
        if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift))
        {
            incrementAmount /= 10;
        }

        float videoTimeAfterIncrement = GetMaxLengthVideoPaneHandler().GetCurrentTime() + incrementAmount;

        if (videoTimeAfterIncrement < 0)
        {
            videoTimeAfterIncrement = 0;
        }

        if (videoTimeAfterIncrement < GetMaxLengthVideoPaneHandler().GetDuration())
        {
            SeekAll(videoTimeAfterIncrement);
        }
    }

    /// <summary>
    /// Call before RestorePlayState; without a prior save, RestorePlayState pauses.
    /// </summary>
    public void SavePlayState()
    {
        wasPlaying = isPlaying;
        if(debugOn)
        {
            Debug.Log("SavePlayState - wasPlaying:  " + wasPlaying.ToString());
        }
    }

    /// <summary>
    /// Always ends in either PlayAll or PauseAll, so panels and music follow the saved flag.
    /// </summary>
    public void RestorePlayState()
    {
        if (wasPlaying)
        {
            PlayAll();
        }
        else
        {
            PauseAll();
        }
        if(debugOn)
        {
            Debug.Log("RestorePlayState - wasPlaying: " + wasPlaying.ToString());
        }
    }

    /// <summary>
    /// Each frame: follows the reference player while playing, puts the default texture back on
    /// panels that lost theirs, disables navigation when the list is empty, and enables apply only
    /// while an address field has text.
    /// </summary>
    void Update()
    {
        if (isPlaying && seekSlider != null && maxLengthVideoPanelHandler != null && videoTimeCounter != null)
        {
            // SetValueWithoutNotify moves the slider without raising its value-changed callbacks.
            seekSlider.SetValueWithoutNotify(maxLengthVideoPanelHandler.GetCurrentTime());
            SetVideoCounterBySlider(maxCounterTime, maxLengthVideoPanelHandler.GetCurrentTime());
        }

        for(int i = 0; i < videoPanels.Length; i++)
        {
            if(videoPanels[i].displayUGui._defaultTexture == null)
            {
                videoPanels[i].displayUGui._defaultTexture = videoPanelDefaultTexture;
            }
        }

        if(playlist.Count == 0)
        {
            nextVideoButton.interactable = false;
            previousVideoButton.interactable = false;
        }

        if(addressContainers[0].to.text.Length == 0 && addressContainers[1].to.text.Length == 0)
        {
            addVideoApplyButton.interactable = false;
        }
        else
        {
            addVideoApplyButton.interactable = true;
        }
    }

    public void SeekAll(float time)
    {
        // A time before the start, such as a one-second step back from under a second, seeks to the start.
        time = Mathf.Max(0f, time);
        // An active panel shorter than the target is parked at its end and stopped. Any other
        // panel seeks and then plays or pauses to match the play/pause toggle.
        for (int i = 0; i < videoPanels.Length; i++)
        {
            if (time > videoPanels[i].videoPanelHandler.GetDuration() && videoPanels[i].displayUGui.IsActive())
            {
                videoPanels[i].videoPanelHandler.mediaPlayer.Control.Seek(videoPanels[i].videoPanelHandler.GetDuration());
                videoPanels[i].videoPanelHandler.Stop();
            }
            else
            {
                videoPanels[i].videoPanelHandler.mediaPlayer.Control.Seek(time);
                
                if(playPauseToggle.isOn)
                {
                    videoPanels[i].videoPanelHandler.Play();
                }
                else
                {
                    // Needed a play/pause trick to ensure the video player was actually rendering the adjusted frame for visual on a fast seek
                    videoPanels[i].videoPanelHandler.Play();
                    videoPanels[i].videoPanelHandler.Pause();
                }
            }
        }
        SetVideoCounterBySlider(maxCounterTime, time);
        seekSlider.SetValueWithoutNotify(time);

        // Marks are checked at the clamped seek time; as in SetVideo, the current entry must have
        // a mark collection.
        playlistController.CheckTime(GetMarkCollection().UniqueID, time);
    }

    /// <summary>
    /// Clears every panel player's event listeners; Awake calls this before
    /// DefineMediaPlayerEvents.
    /// </summary>
    void DefineVideoHandlerEvents() {
        for (int i = 0; i < videoPanels.Length; i++) {
            videoPanels[i].videoPanelHandler.mediaPlayer.Events.RemoveAllListeners();
        }
    }

    /// <summary>
    /// Only panel 0 reports events to this class; the other panels' events are not handled here.
    /// </summary>
    public void DefineMediaPlayerEvents()
    {
        videoPanels[0].videoPanelHandler.mediaPlayer.Events.AddListener(HandleMediaPlayerEvent);
    }

    /// <summary>
    /// Attaches the all-panel handler to the first panelCount panels; panelCount must not exceed
    /// the number of panels.
    /// </summary>
    void DefineMediaPlayerEvents(int panelCount)
    {
        for (int i = 0; i < panelCount; i++)
        {
            videoPanels[i].videoPanelHandler.mediaPlayer.Events.AddListener(HandleMediaPlayerEventAll);
        }
    }

    /// <summary>
    /// Play then pause leaves the player paused on its first frame. Metadata refreshes the seek
    /// bar, seeks every panel to 0 and resumes if playback was on. Closing or finishing clears
    /// VideoReady.
    /// </summary>
    private void HandleMediaPlayerEventAll(MediaPlayer mp, MediaPlayerEvent.EventType eventType, ErrorCode errorCode)
    {
        switch (eventType)
        {
            case MediaPlayerEvent.EventType.FirstFrameReady:
                mp.Play();
                mp.Pause();
                break;
            case MediaPlayerEvent.EventType.MetaDataReady:
                SetSeekBarSize();
                DefineMaxLengthVideoHandler();
                SeekAll(0f);
                VideoReady = true;
                if (isPlaying)
                {
                    PlayAll();
                }
                break;
        }

        if (eventType == MediaPlayerEvent.EventType.Closing || eventType == MediaPlayerEvent.EventType.FinishedPlaying)
        {
            VideoReady = false;
        }

        if (errorCode != ErrorCode.None)
        {
            Debug.LogErrorFormat("Video: '{0}' Could not be played. Error Code: {1}", mp.m_VideoPath, errorCode);
        }
    }

    //this function handles media player events for the first video that play on the lump.
    private void HandleMediaPlayerEvent(MediaPlayer mp, MediaPlayerEvent.EventType eventType, ErrorCode errorCode)
    {
        // Unlike the all-panel handler, this one applies jump marks, handles the end of a clip and
        // clears VideoReady on Closing only, so VideoReady stays set after FinishedPlaying.
        switch (eventType)
        {
            case MediaPlayerEvent.EventType.FirstFrameReady:
                mp.Play();
                mp.Pause();

                // For audio files, a coroutine repeats the seek-bar refresh and the ready flag
                // 0.25 s after the first frame.
                foreach(string ext in VideoInfoButtonController.audioFileExtensions)
                {
                    if(mp.m_VideoPath.ToLowerInvariant().EndsWith(ext))
                    {
                        StartCoroutine(PlaceVideoSeconds());
                        break;
                    }
                }               
                break;

            case MediaPlayerEvent.EventType.MetaDataReady:
                SetSeekBarSize();
                DefineMaxLengthVideoHandler();
                VideoReady = true;

                // A JumpForward mark whose Time is at most 0.5 seeks to its Value, read as seconds
                // and turned into ms (Value 12.5 gives SeekAll(12500)). SeekAll then plays or
                // pauses according to the play/pause toggle, and playback resumes if it was on.
                MediaClip markCollection = GetMarkCollection();
                // Each mark that qualifies seeks in turn, so when several do, the last one in the
                // array decides the position.
                TimelineTrigger[] marks = markCollection.GetMarks();
                if (marks.Length > 0) {
                    for (int i = 0; i < marks.Length; i++) {
                        if (marks[i].Type == MarkType.JumpForward) {
                            if (marks[i].Time <= 0.5f) {
                                SeekAll(marks[i].Value * 1000f);
                            }
                        }
                    }
                }
                if (isPlaying)
                {
                    PlayAll();
                }
                break;

            case MediaPlayerEvent.EventType.FinishedPlaying:
                // With [A,B,C], finishing A plays B and finishing B plays C. While the confirm
                // dialogue is open, playback only switches the toggle off. Finishing C reloads A
                // and switches the toggle off.
                if (playlistPosition != (playlist.Count-1) && !uiConfirmDialoguePanel.gameObject.activeInHierarchy)
                {
                    playlistPosition++;

                    if (playlistPosition >= playlist.Count)
                    {
                        playlistPosition = 0;
                    }
                    PlayVideoFromPlaylist(playlist[playlistPosition].fileName, playlist[playlistPosition].uid);
                }
				else if(uiConfirmDialoguePanel.gameObject.activeInHierarchy)
				{
					playPauseToggle.isOn = false;
				}
				else
				{
                    playlistPosition = 0;
                    PlayVideoFromPlaylist(playlist[playlistPosition].fileName, playlist[playlistPosition].uid);
					playPauseToggle.isOn = false;
				}
                break;
        }
		
        if (eventType == MediaPlayerEvent.EventType.Closing)
		{
			VideoReady = false;
		}

        if (errorCode != ErrorCode.None)
        {
            Debug.LogErrorFormat("Video: '{0}' Could not be played. Error Code: {1}", mp.m_VideoPath, errorCode);
        }
    }

    /// <summary>
    /// Waits 0.25 s, then refreshes the seek bar, marks the video ready and resumes if playback was
    /// on.
    /// </summary>
    private IEnumerator PlaceVideoSeconds()
    {
        yield return new WaitForSeconds(0.25f);
        
        SetSeekBarSize();
        DefineMaxLengthVideoHandler();
        VideoReady = true;

        if (isPlaying)
        {
            PlayAll();
        }
    }

    /// <summary>
    /// Watches the reference handler's player.
    /// </summary>
    public void DefineMediaPlayerVideoPlaying()
    {
        StartCoroutine(VideoPlaying(GetMaxLengthVideoPaneHandler().mediaPlayer));
    }

    /// <summary>
    /// The loading icon appears only after a seek has lasted a full second and is checked again
    /// every second; if no seek is running at the start, it is hidden at once.
    /// </summary>
    IEnumerator VideoPlaying(MediaPlayer mediaPlayer)
    {
        while (mediaPlayer.Control.IsSeeking())
        {
            yield return new WaitForSeconds(1.0f);
            loadingIcon.gameObject.SetActive(true);
        }
        loadingIcon.gameObject.SetActive(false);
        yield break;
    }

    /// <summary>
    /// Returns each loaded panel to rate 1. A panel that was not playing before the rate change is
    /// paused again afterwards.
    /// </summary>
    public void FastForward()
    {
        for (int i = 0; i < videoPanels.Length; i++)
        {
            if (!string.IsNullOrEmpty(videoPanels[i].videoPanelHandler.filePath))
            {
                bool isVideoPlaying = videoPanels[i].videoPanelHandler.mediaPlayer.Control.IsPlaying();
                videoPanels[i].videoPanelHandler.mediaPlayer.Control.SetPlaybackRate(1f);
                if (!isVideoPlaying)
                {
                    videoPanels[i].videoPanelHandler.mediaPlayer.Control.Pause();
                }
            }
        }
    }

    /// <summary>
    /// Sets panel 0 only to double speed; the next call resets every loaded panel to normal speed.
    /// This flag and the rewind flag are kept separately.
    /// </summary>
    public void ToggleFastForward()
    {
        if (isFastForwarding == true)
        {
            FastForward();
            isFastForwarding = false;
            return;
        }

        videoPanels[0].videoPanelHandler.mediaPlayer.Control.SetPlaybackRate(2f);
        isFastForwarding = true;
    }

    /// <summary>
    /// Sets panel 0 to -1.5, playing backwards; the next call restores normal speed through the
    /// same reset as ToggleFastForward.
    /// </summary>
    public void ToggleRewind()
    {
        if (isRewinding == true)
        {
            FastForward();
            isRewinding = false;
            return;
        }

        videoPanels[0].videoPanelHandler.mediaPlayer.Control.SetPlaybackRate(-1.5f);
        isRewinding = true;
    }

    /// <summary>
    /// Applies the volume to every panel whose handler has exactly this path.
    /// </summary>
    public void SetVolume(string filePath, float value)
    {
        for (int i = 0; i < videoPanels.Length; i++)
        {
            if(videoPanels[i].videoPanelHandler.filePath == filePath)
            {
                videoPanels[i].videoPanelHandler.SetVolume(value);
            }
        }
    }

    /// <summary>
    /// Number of entries, including any not yet played.
    /// </summary>
    public int GetPlaylistItemCount() {
        return playlist.Count;
    }

    /// <summary>
    /// direction is "up" or "down". Moves at the ends are ignored. playlistPosition follows the playing
    /// item when it is one of the two swapped. Marks are moved with the same arguments even when
    /// the swap was ignored.
    /// </summary>
    public void UpdateVideoPlaylist(string direction, int index) {
        // With [A,B,C] and position 1, ("up", 1) gives [B,A,C] and position 0, following A;
        // ("down", 0) gives the same order and position 0, following A.
        if (direction == "up") {
            if (index > 0) {
                PlayListItem temp = playlist[index];
                playlist[index] = playlist[index-1];
                playlist[index-1] = temp;
                if (index == playlistPosition) {
                    playlistPosition--;
                } else if (index-1 == playlistPosition) {
                    playlistPosition++;
                }
            }
        }
        if (direction == "down") {
            if (index < playlist.Count-1) {
                PlayListItem temp = playlist[index];
                playlist[index] = playlist[index+1];
                playlist[index+1] = temp;
                if (index == playlistPosition) {
                    playlistPosition++;
                } else if (index+1 == playlistPosition) {
                    playlistPosition--;
                }
            }
        }
        intellimarkController.intellimark.MoveMarkById(direction, index);
    }
}
