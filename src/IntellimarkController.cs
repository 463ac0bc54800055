using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class IntellimarkController : MonoBehaviour
{
	/// <summary>
	/// UnityEvent with one int argument; onFileLoaded and onFileSaved use it to pass the number of
	/// mark collections in the document.
	/// </summary>
	[Serializable]
	public class IntEvent : UnityEvent<int> { }
	
	[SerializeField] VideoPanelController videoPanelController;
	[SerializeField] IntellimarkConfirmDialogue uiConfirmDialogue;
	[SerializeField] FileBrowserHandler videoNotFoundFileBrowser;
	[SerializeField] FileBrowserHandler saveIntellimarkFileBrowser;
	[SerializeField] UiMarkSeekBarPlacer markPlacer;
	[SerializeField] Toggle playPauseToggle;
	[SerializeField] UiIntellimarkInfoButtonController intellimarkInfoButtonController;
	[SerializeField] VideoInfoButtonController videoInfoButtonController;

	/// <summary>
	/// Fired when a mark starts being placed, and Start makes it set Unsaved; StartJumpForward
	/// skips it while skipOnMarkAddStart is set.
	/// </summary>
	[SerializeField] UnityEvent onMarkAddStart;
	/// <summary>
	/// Fired after AddMark finishes a normal mark and after Cancel; Start hooks it to write the
	/// temp autosave.
	/// </summary>
	[SerializeField] UnityEvent onMarkAddEnd;
	[SerializeField] UnityEvent onFirstMarkAdded;
	[SerializeField] UnityEvent onAllMarksCleared;
	[SerializeField] UnityEvent onMarkCancelled;

	[SerializeField] Text modalPanelText;
	[SerializeField] Image zoomCropAreaBorder;
	[SerializeField] CropAndZoomHandler cropAndZoomHandler;
	[SerializeField] Button audioPlaylistTab;
	[SerializeField] EditorUIControl editorUIControl;
	[SerializeField] GameObject modalPanel;
	[SerializeField] ProductRegistrationHandler productRegistrationHandler;
	[SerializeField] URLPlaylistEntryHandler urlPlaylistEntryHandler;
	[SerializeField] Button videoPanelCancelButton;
	[SerializeField] Button videoPanelApplyButton;
	[SerializeField] GameObject playlistVideosContainer;

	[SerializeField] GameObject annotationText;

	[SerializeField] PlaylistController playlistController;

	/// <summary>
	/// Invoked as soon as a load has swapped documents and started its video coroutine, so
	/// listeners run before the videos have finished loading.
	/// </summary>
	[HideInInspector] public IntEvent onFileLoaded = new IntEvent();
	[HideInInspector] public IntEvent onFileSaved = new IntEvent();

	/// <summary>
	/// Start of the mark being placed, in seconds, or NegativeInfinity when none is pending;
	/// AddMark throws on any negative start, so a Finish call needs a preceding Start.
	/// </summary>
	float intellimarkStartTime = float.NegativeInfinity;
	/// <summary>
	/// Seek-bar icon placed by a Start method; AddMark ties it to the new info button and then
	/// clears it, and Cancel destroys it.
	/// </summary>
	RectTransform startIcon;
	/// <summary>
	/// Marks counted for the shown video plus one being placed; reaching 1 fires onFirstMarkAdded
	/// and falling to 0 fires onAllMarksCleared.
	/// </summary>
	int markCount = 0;

	/// <summary>
	/// Replaced by SetNewIntellimark or a successful load; mark storage, callbacks, volume and
	/// saving all go through it.
	/// </summary>
	public Intellimark intellimark { get; private set; }

	/// <summary>
	/// Autosave file in the persistent data folder, rewritten each time a mark ends and deleted
	/// after a full save or a discard.
	/// </summary>
	private string TempSavePath => Path.Combine(Application.persistentDataPath, "temp.imk");

	void Start()
	{
		Unsaved = false;
		// wantsToQuit lets CheckQuitStatus return false and cancel quitting while work is unsaved.
		Application.wantsToQuit += CheckQuitStatus;

		onMarkAddStart.AddListener(delegate
		{
			Unsaved = true;
		});

		onMarkAddEnd.AddListener(delegate
		{
			// The null check keeps the autosave from running before any document exists.
			if(intellimark != null)
				intellimark.SaveAs(TempSavePath, false);
		});

		videoPanelController.onVideoSentToPanel.AddListener(VideoSentToPanel);
		videoPanelController.onVideoSet.AddListener(SwitchVideo);

		// For every video sent to a panel, a pending jump mark may carry over into it and its
		// stored volume is reapplied.
		videoPanelController.onVideoSentToPanel.AddListener(delegate (string url, int uniqueId, VideoPanel videoPanel)
		{
			HandleJumpNextVideoYes(url);
			HandleVolumeKeyframesAtMediaLoad(url, uniqueId, videoPanelController);
		});
		// When a video is set, it joins the playlist with its stored collection (null for a new
		// video); when both the info button and the collection exist, the slider is synced and
		// later slider moves are written back as volume changes.
		videoPanelController.onVideoSet.AddListener(delegate (string url, int id, VideoPanel videoPanel)
		{
			var infoButton = videoInfoButtonController.GetVideoInfoButtonFromPath(url, id);
			var metaData = intellimark.GetMarkCollection(id);

			videoPanelController.AddVideoToPlaylist(url, id, metaData);

			if (infoButton != null && metaData != null)
			{
				infoButton.volumeSlider.value = metaData.Volume;
				infoButton.volumeSlider.onValueChanged.AddListener(delegate (float volume)
				{
					HandleVolumeChangeKeyframe(id, volume);
				});
			}
		});
		
		if (File.Exists(TempSavePath)) {
			SetNewIntellimark();
		} else {	
			SetNewIntellimark();
		}
	}

	/// <summary>
	/// Applies the stored volume of the collection for this id to the player and its info slider;
	/// with no collection for the id nothing changes and nothing is created.
	/// </summary>
	private void HandleVolumeKeyframesAtMediaLoad(string url, int uniqueId, VideoPanelController player)
	{
		var metaData = intellimark.GetMarkCollection(uniqueId);

		// let's not create new marks for the meta data.
		if(metaData != null)
		{
			player.SetVolume(url, metaData.Volume);

			var infoButton = videoInfoButtonController.GetVideoInfoButtonFromPath(url, uniqueId);
			if(infoButton != null)
			{
				infoButton.volumeSlider.value = metaData.Volume;
			}
		}
		
	}

	public void SetNewIntellimark()
	{
		// Makes an empty document; exactly one screen gives SingleScreen, any other count
		// MultiScreen, and VideoSentToPanel draws marks only in SingleScreen mode.
		intellimark = new Intellimark("tempfilename.imk", null, videoPanelController.ScreenCount == 1 ? PlaybackType.SingleScreen : PlaybackType.MultiScreen);
	}

	/// <summary>
	/// Writes the document to a .imk file, first copying the scene playlist's music order into it;
	/// on success it fires onFileSaved, clears Unsaved and deletes the autosave.
	/// </summary>
	public void SaveIntellimark(string path)
	{
		if (intellimark == null)
		{
			Debug.LogError("Intellimarks must be created before they can be saved!");
			return;
		}

		try
		{
			// For a bare file name the directory is empty and CreateDirectory throws, which the
			// catch below logs.
			var dir = Path.GetDirectoryName(path);

			if (!Directory.Exists(dir))
				Directory.CreateDirectory(dir);

			// Case-insensitive extension check: "show" becomes "show.imk", "SHOW.IMK" is kept, and
			// a path shorter than four characters always gets ".imk".
			if (path.Length < 4 || path.ToLowerInvariant().Substring(path.Length - 4) != ".imk")
				path += ".imk";

			// Deletes an existing file at the final path when the directory listing contains
			// exactly that path string.
			for(var i = 0; i < Directory.GetFiles(dir).Length; i++)
			{
				
				if(Directory.GetFiles(dir)[i] == path)
				{
					File.Delete(path);						
				}			
			}

			// MusicList is rebuilt from scratch, ordered by playlistPosition, so the saved audio
			// order follows the playlist and not the order tracks were added.
			var pl = UnityEngine.Object.FindObjectOfType<PlaylistController>().MusicPlayList.OrderBy(j => j.playlistPosition);

			intellimark.MusicList = new List<Intellimark.MusicEntry>();
			foreach(var pi in pl)
			{
				intellimark.MusicList.Add( new Intellimark.MusicEntry
				{
					Path = pi.fileName,
					Volume = pi.volume,
				});
			}

			// If anything in this block throws, the exception is logged and the method returns
			// early, so onFileSaved does not fire, Unsaved keeps its value and the autosave stays.
			intellimark.SaveAs(path, true);
			editorUIControl.ResetAllMenuStates();				
			ModalPanel.Instance.ShowOkMessage("File saved to: " + path, null);
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
			return;
		}

		onFileSaved.Invoke(intellimark.GetMarkCollections().Length);

		Unsaved = false;
		
		// delete temp save if it exists
		if (File.Exists(TempSavePath))
		{
			System.IO.File.Delete(TempSavePath);
		}
	}

	public void LoadIntellimark(string path)
	{
		try
		{
			// The result arrives through OnIntellimarkLoaded; an exception thrown by Load itself
			// is logged together with the path.
			Intellimark.Load(path, OnIntellimarkLoaded);
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
			Debug.LogError("=================");
			Debug.LogError(ex.Message);
			Debug.LogError(ex.StackTrace);
			Debug.LogError("=================");
			Debug.LogErrorFormat("Failed to load '{0}'. Please check your file.", path);
		}
	}

	/// <summary>
	/// A null document or one with no mark collections is rejected and the current document stays
	/// in place; otherwise all mark UI is cleared, the document is swapped in and its videos are
	/// loaded by a coroutine.
	/// </summary>
	private void OnIntellimarkLoaded(Intellimark loaded)
	{
		if (loaded == null)
		{
			Debug.LogError("loaded == null");
			return;
		}

		var markCollections = loaded.GetMarkCollections();
		var audioPlaylist = loaded.MusicList;

		if (markCollections.Length == 0)
		{
			Debug.LogError("no mark collections");
			return;
		}

		// reset everything
		editorUIControl.ResetAllMenuStates();
		videoInfoButtonController.RemoveAll();
		videoPanelController.ClearAllVideoPanels();
		markPlacer.ClearIcons();
		intellimarkInfoButtonController.RemoveAll();
		// RegisterMarkCallbackForMediaBehavior skips any id and type pair already listed, so
		// without this clear the new document would get no callbacks for ids it shares with the
		// old one.
		registeredListeners.Clear();

		intellimark = loaded;
		
		StartCoroutine(LoadIntellimarkVideos(markCollections, audioPlaylist));
		
		onFileLoaded.Invoke(markCollections.Length);

		// Unsaved is cleared right away; replacing a missing file later in the coroutine sets it
		// again.
		Unsaved = false;
	}

	/// <summary>
	/// True while LoadIntellimarkVideos runs; SwitchVideo ignores video changes during that time.
	/// </summary>
	public bool isLoading { get; private set; }

	/// <summary>
	/// Handles collections one by one: an existing local file is loaded directly, an http or https
	/// address goes through the URL handler, and anything else asks the user for a file; each case
	/// waits until it is resolved before the next one starts. Audio tracks are added last.
	/// </summary>
	private IEnumerator LoadIntellimarkVideos(MediaClip[] markCollections, List<Intellimark.MusicEntry> audioPlaylist)
	{
		isLoading = true;
		bool changedPlaylistPositions = false;

		for (var i = 0; i < markCollections.Length; i++)
		{
			if (File.Exists(markCollections[i].FilePath))
			{
				// The collection takes the controller's playlistUniqueId before SetVideo, and the
				// array is passed to the document again afterwards.
				markCollections[i].SetUniqueId(videoPanelController.playlistUniqueId);
				intellimark.SetMarkCollections(markCollections);
				videoPanelController.SetVideo(markCollections[i].FilePath);
				string exportedName = Path.GetFileNameWithoutExtension(markCollections[i].Name);
				videoInfoButtonController.ChangeCurrentButtonLabel(markCollections[i].FilePath, exportedName);
			}
			else
			{
				Uri uriResult;
				bool isWebAddress = Uri.TryCreate(markCollections[i].FilePath, UriKind.Absolute, out uriResult)
					&& (uriResult.Scheme == Uri.UriSchemeHttp
					|| uriResult.Scheme == Uri.UriSchemeHttps);

				if (isWebAddress)
				{
					markCollections[i].SetUniqueId(videoPanelController.playlistUniqueId);
					urlPlaylistEntryHandler.AddURLVideo(markCollections[i].FilePath);
					Debug.Log( markCollections.Length);

					// Waits for the URL handler to finish adding or replacing before its result is
					// read.
					while (URLPlaylistEntryHandler.addingURLVideo || URLPlaylistEntryHandler.isReplacingURL)
					{
						yield return new WaitForEndOfFrame();
					}

					// switched is true while the user is in the select-video panel after pressing
					// OK; Apply or Cancel clears it through unswitch, which is removed from both
					// buttons after each wait so handlers do not pile up.
					var switched = false;
					UnityAction unswitch = delegate { switched = false; };
					// Loops until the handler reports a URL other than its "none added" value,
					// checking every 0.75 s; Cancel in the prompt calls HandleNewPresentation, and
					// until then the loop keeps waiting.
					while (urlPlaylistEntryHandler.addedURL == "none added")
					{
						// wait while the user is choosing another video
						while (switched)
						{
							yield return new WaitForEndOfFrame();
						}
						videoPanelApplyButton.onClick.RemoveListener(unswitch);
						videoPanelCancelButton.onClick.RemoveListener(unswitch);

						yield return new WaitForSeconds(.75f);

						var answered = true;
						if (urlPlaylistEntryHandler.addedURL == "none added")
						{
							answered = false;
							ModalPanel.Instance.ShowYesNoWithLabels("A valid URL must be selected to load this file. To stop loading this file, press Cancel.", delegate {
								editorUIControl.ShowSelectVideoPanel();
								switched = true;
								answered = true;
								videoPanelApplyButton.onClick.AddListener(unswitch);
								videoPanelCancelButton.onClick.AddListener(unswitch);
							}, () => {
								answered = true;
								HandleNewPresentation();
							}, "OK", "Cancel");
						}

						while (!answered)
						{
							yield return new WaitForEndOfFrame();
						}
					}

					// The same URL only needs its label. A different URL has its marks deleted
					// when its duration differs (an exact float comparison), and the panel UI is
					// cleared if the first panel already shows it, before the path is swapped.
					if(markCollections[i].FilePath == urlPlaylistEntryHandler.addedURL)
					{
						string exportedName = Path.GetFileNameWithoutExtension(markCollections[i].Name);
						videoInfoButtonController.ChangeCurrentButtonLabel(markCollections[i].FilePath, exportedName);
					}
					else
					{	
						if(markCollections[i].DurationSec != urlPlaylistEntryHandler.addedDurationSec)
						{
							var marks = markCollections[i].GetMarks();

							for(var j = 0; j < marks.Length; j++)
							{
								markCollections[i].RemoveMark(marks[j]);
							}

							if(videoPanelController.videoPanels[0].videoPanelHandler.filePath == urlPlaylistEntryHandler.addedURL)
							{
								markPlacer.ClearIcons();
								intellimarkInfoButtonController.RemoveAll();
							}
						}
						ReplaceVideoPath(markCollections[i].UniqueID, urlPlaylistEntryHandler.addedURL);
						videoInfoButtonController.ChangeCurrentButtonLabel(urlPlaylistEntryHandler.addedURL, markCollections[i].Name);
					}
				}
				else{
					// Missing local file: the user confirms a message, then picks a file. The
					// selection listener reads i when it fires, and i is still this iteration's
					// value because the loop waits on fileSelected; a path that does not exist
					// still ends the wait, and that video is skipped.
					var answered = false;
					ModalPanel.Instance.ShowOkMessage(string.Format("'{0}' file could not be found. Please select a valid path.", markCollections[i].FilePath), delegate {
						answered = true;
					}, "OK");

					while (!answered)
					{
						yield return new WaitForEndOfFrame();
					}

					var fileSelected = false;
					videoNotFoundFileBrowser.OnFileSelected.AddListener(delegate (string selectedPath)
					{
						if (File.Exists(selectedPath))
						{
							changedPlaylistPositions = true;
							ReplaceVideoPath(markCollections[i].UniqueID, selectedPath);
							markCollections[i].SetUniqueId(videoPanelController.playlistUniqueId);
							Unsaved = true;
							videoPanelController.SetVideo(selectedPath);
							videoInfoButtonController.ChangeCurrentButtonLabel(selectedPath, Path.GetFileNameWithoutExtension(markCollections[i].Name));
						}
						fileSelected = true;
						videoNotFoundFileBrowser.OnFileSelected.RemoveAllListeners();
					});
					// Closing the browser without a choice asks again: OK reopens the browser,
					// while Cancel calls HandleNewPresentation.
					videoNotFoundFileBrowser.onDisabled.AddListener(delegate
					{
						if (!fileSelected)
						{
							ModalPanel.Instance.ShowYesNoWithLabels("A video must be selected to load this file. To stop loading this file, press Cancel.", delegate {
								videoNotFoundFileBrowser.enabled = true;
							}, delegate {
								HandleNewPresentation();
							}, "OK", "Cancel");
						}
					});
					videoNotFoundFileBrowser.enabled = true;

					while (!fileSelected)
					{
						yield return new WaitForEndOfFrame();
					}
				}
			}
		}

		var playlist = UnityEngine.Object.FindObjectOfType<PlaylistController>();
		var missingPaths = new List<string>();

		// Waits up to 4.0 / 0.1 = 40 steps of 0.1 s for the panel controller to report a current
		// collection; after a timeout no audio is added. Each missing audio file is logged and
		// recorded in missingPaths.
		var waitSteps = 0;
		// wait until any audio tracks are properly setup before trying to add them
		// Add a timeout so we don't wait forever if something fails
		while (videoPanelController.GetMarkCollection() == null && waitSteps < (int)(4.0f / 0.1f))
		{
			yield return new WaitForSeconds(0.1f);
			waitSteps++;
		}
		if (videoPanelController.GetMarkCollection() == null)
		{
			Debug.LogWarning("Attempt to add any audio tracks timed out!");
		}
		else
		{
			foreach (var music in audioPlaylist)
			{
				if (File.Exists(music.Path))
				{
					playlist.SetMusic(music.Path, music.Volume);
				}
				else
				{
					Debug.LogErrorFormat("Failed to load audio track at path: '{0}'", music.Path);
					missingPaths.Add(music.Path);
				}
			}
		}
		isLoading = false;
	}

	/// <summary>
	/// Acts only when a panel has a current video: icons and buttons are cleared, and in
	/// single-screen mode this video's marks are redrawn, their callbacks registered and each one
	/// counted. Example: three stored marks and no mark being placed take markCount through 1, 2,
	/// 3, firing onFirstMarkAdded once.
	/// </summary>
	void VideoSentToPanel(string url, int uniqueId, VideoPanel videoPanel)
	{
		if (videoPanelController.GetCurrent())
		{
			intellimarkInfoButtonController.RemoveAll();
			markPlacer.ClearIcons();
			// This video's marks are counted again below; a mark being added still counts as one.
			markCount = userAddMarkState == MarkingProcessState.Nothing ? 0 : 1;
			//only add marks here if single panel.
			if(intellimark.playbackType == PlaybackType.SingleScreen)
			{
				AddMarkIconsToVideoPanel(uniqueId);
				var marks = intellimark.GetMarks(uniqueId);
				for(var i = 0 ; i < marks.Length ; i++)
				{
					RegisterMarkCallbackForMediaBehavior(uniqueId, marks[i].Type);
					markCount++;
					if (markCount == 1)
					{
						onFirstMarkAdded.Invoke();
					}
				}
			}		
		}
	}

	/// <summary>
	/// Draws the seek-bar icons and info buttons for every stored mark of a video, placing each
	/// icon at its time divided by the collection's DurationSec. A collection missing for the id
	/// draws nothing, and an unknown mark type throws.
	/// </summary>
	public void AddMarkIconsToVideoPanel(int uniqueId)
	{
		var marks = intellimark.GetMarks(uniqueId);
		var markCollection = intellimark.GetMarkCollection(uniqueId);

		if (markCollection == null)
		{
			return;
		}

		for (var i = 0; i < marks.Length; i++)
		{
			RectTransform markIcon = null;
			RectTransform markStopIcon = null;

			switch (marks[i].Type)
			{
				case MarkType.SimpleZoom:
				case MarkType.VariableZoom:
                case MarkType.ZoomToDefault:
					// Zoom types get one centred icon at Time, labelled with Value.
					markIcon = markPlacer.PlaceMarkerIcon(marks[i].Type, marks[i].Time / markCollection.DurationSec, marks[i].Value, MarkIcon.SideType.Center);
					break;

				case MarkType.JumpForward:
					markIcon = markPlacer.PlaceMarkerIcon(marks[i].Type, marks[i].Time / markCollection.DurationSec, null, MarkIcon.SideType.Start);
					// A jump gets a start icon at Time and a stop icon at its target, Value.
					markStopIcon = markPlacer.PlaceMarkerIcon(marks[i].Type, marks[i].Value / markCollection.DurationSec, null, MarkIcon.SideType.Right);
					break;

				case MarkType.Loop:
					// A loop stores its start in Value and its end in Time, so the start icon uses
					// Value: Value 10, Time 20 and a 100 s video give icons at 0.1 and 0.2, with
					// the repeat count as label.
					markIcon = markPlacer.PlaceMarkerIcon(marks[i].Type, marks[i].Value / markCollection.DurationSec, marks[i].RepeatCount, MarkIcon.SideType.Start);
					markStopIcon = markPlacer.PlaceMarkerIcon(marks[i].Type, marks[i].Time / markCollection.DurationSec, null, MarkIcon.SideType.Right);
					break;

				case MarkType.Annotation:
					// Centred on the midpoint of Time and Value: Time 10, Value 30 and a 100 s
					// video give ((30 - 10) / 2 + 10) / 100 = 0.2.
					markIcon = markPlacer.PlaceMarkerIcon(marks[i].Type, ((marks[i].Value - marks[i].Time) / 2f + marks[i].Time) / markCollection.DurationSec, null, MarkIcon.SideType.Center);
					break;

				default:
					throw new NotImplementedException(marks[i].Type.ToString());
			}

			var mark = marks[i];

			var markIconObj = markIcon.gameObject;
			GameObject markStopIconObj = null;
			if (markStopIcon != null)
			{
				markStopIconObj = markStopIcon.gameObject;
			}
			// The button label is the current collection's name without its extension.
			var markName = intellimark.GetMarkCollection(videoPanelController.GetMarkCollection().UniqueID).Name;
			markName = Path.GetFileNameWithoutExtension(markName);
			// A loop passes Value then Time, so every button gets its start first and its end
			// second.
			intellimarkInfoButtonController.AddButton(
				mark.Type == MarkType.Loop ? mark.Value : mark.Time,
				mark.Type == MarkType.Loop ? mark.Time : mark.Value,
				mark.RepeatCount,
				markName,
				mark.Type,
				() => { HandleMarkInfoButtonClicked(mark, markIconObj, markStopIconObj); },
				() => { HandleMarkInfoButtonEdit(mark, markIconObj, markStopIconObj); }
			);
		}
	}

	/// <summary>
	/// Runs the trigger check each frame with the playhead converted from ms to seconds; it does
	/// nothing while no current video with a path exists.
	/// </summary>
	void Update()
	{
		if (videoPanelController.GetCurrent() == null || string.IsNullOrEmpty(videoPanelController.GetCurrent().filePath))
		{
			return;
		}

		var currentTime = videoPanelController.GetCurrent().GetCurrentTime() / 1000.0f;
		CheckMarkTriggers(currentTime);
	}
	/// <summary>
	/// Last playhead, in seconds, seen by CheckMarkTriggers; callers pass LastTime - 0.001 to rerun
	/// the check just before the current point.
	/// </summary>
	private float lastTime = 0;
	public float LastTime { get { return lastTime; } }
	/// <summary>
	/// Checks run only after two gates: nothing runs while FinishSeek is waiting, or while a loop
	/// has jumped and the playhead has not yet passed resumeTime. A backward move of more than 0.5
	/// s, such as 12.0 to 11.2, calls FastForward (its errors ignored) and resets the screen scale
	/// to 1. During playback every mark type is checked; when paused but ready, only ZoomToDefault
	/// marks are checked.
	/// </summary>
	void CheckMarkTriggers(float time) {
		if(isAfterSeekRunning)
		{
			return;
		}

		if (waitingOnLoop && time > resumeTime)
		{
			Debug.Log("time: " + time+ "resumeTime: " + resumeTime);
			waitingOnLoop = false;
			resumeTime = 0f;
		}
		if (waitingOnLoop) { return; }


		checks = false;

		if (intellimark != null)
		{
			checks = true;
			if (time < lastTime - 0.5f)
			{
				try { videoPanelController.FastForward(); } catch { }
				videoPanelController.SetVideoScreenScale(1);
			}


			VphTime = time;
			lastTime = time;
			if (videoPanelController.IsPlaying && videoPanelController.VideoReady)
			{
				intellimark.CheckForMarks(time, new int[] { videoPanelController.GetMarkCollection().UniqueID }, null);
			}
			else if (videoPanelController.VideoReady)
			{
				intellimark.CheckForMarks(time, new int[] { videoPanelController.GetMarkCollection().UniqueID }, new MarkType[] { MarkType.ZoomToDefault });
			}



			// These public fields record the last checked state: the file, its mark count, the
			// time and whether a document was present.
			currentFilePath = videoPanelController.GetCurrent().filePath;
			currentMarksCount = intellimark.GetMarks(videoPanelController.GetMarkCollection().UniqueID).Length;

		}
	}

	public bool checks = false;

	public string currentFilePath;
	public int currentMarksCount;
	public float VphTime;

	/// <summary>
	/// Begins a jump mark and records the current video's duration, path and id, which
	/// HandleJumpNextVideoYes keeps when the jump continues into the next video. The start icon
	/// sits at currentMs / durationMs, so 30000 of 120000 gives 0.25.
	/// </summary>
	public void StartJumpForward()
	{
		userAddMarkState = MarkingProcessState.JumpForward;

		if (!skipOnMarkAddStart)
		{
			onMarkAddStart.Invoke();
		}

		var currentPlayerTime = videoPanelController.GetCurrent().GetCurrentTime();

		totalTimeMs = videoPanelController.GetCurrent().GetDuration();
		videoFilePath = videoPanelController.GetCurrent().filePath;
		videoUniqueID = videoPanelController.GetMarkCollection().UniqueID;

		intellimarkStartTime = currentPlayerTime / 1000.0f;
		uiConfirmDialogue.ConfigureForJump(ConfirmJumpForwardClicked);
		playPauseToggle.isOn = false;

		startIcon = markPlacer.PlaceMarkerIcon(MarkType.JumpForward, currentPlayerTime / totalTimeMs, null, MarkIcon.SideType.Start);

		markCount++;
		if (markCount == 1)
		{
			onFirstMarkAdded.Invoke();
		}
	}

	public void FinishJumpForward()
	{
		// Ends editing mode, if it was on, before the mark is added.
		if (isEditing)
		{
			isEditing = false;
		}

		editorUIControl.ResetAllMenuStates();
		
		// The jump target defaults to the playhead when confirmed, through AddMark's defaults.
		AddMark(MarkType.JumpForward, intellimarkStartTime);

		// For a jump across videos, a second mark goes on the previous video from its recorded
		// start to its end. Example: start 30000 ms and duration 60000 ms give a mark from 30 s to
		// 60 s, with no icon or button because isNextVideo is true.
		if (isNextVideo)
		{
			AddMark(MarkType.JumpForward,
					previousVideoJumpStartTime / 1000f,
					lastVideoDurationMs / 1000f,
					0,
					lastVideoFilePath,
					lastVideoUniqueID,
					lastVideoDurationMs,
					lastVideoDurationMs,
					true);

			isNextVideo = false;
		}

		// Shows confirm-dialogue child 5 and hides child 6, undoing what HandleMarkInfoButtonEdit
		// sets.
		uiConfirmDialogue.transform.GetChild(5).gameObject.SetActive(true);
		uiConfirmDialogue.transform.GetChild(6).gameObject.SetActive(false);
	}

	/// <summary>
	/// Begins a speed mark; the dialogue's speed choice comes back to SimpleZoomSaveTime.
	/// </summary>
	public void StartSpeedMark()
	{
		userAddMarkState = MarkingProcessState.SimpleZoom;
		onMarkAddStart.Invoke();

		var currentPlayerTime = videoPanelController.GetCurrent().GetCurrentTime();
		var totalDuration = videoPanelController.GetCurrent().GetDuration();
		intellimarkStartTime = currentPlayerTime / 1000.0f;
		uiConfirmDialogue.ConfigureForSpeedSelection(SimpleZoomSaveTime);
		playPauseToggle.isOn = false;

		startIcon = markPlacer.PlaceMarkerIcon(MarkType.SimpleZoom, currentPlayerTime / totalDuration, null, MarkIcon.SideType.Center);

		markCount++;
		if (markCount == 1)
		{
			onFirstMarkAdded.Invoke();
		}
	}

	/// <summary>
	/// The parameter is the chosen speed: it labels the icon, is stored as the mark's end value,
	/// and the SimpleZoom callback later passes it to SetPlaybackRate on every panel.
	/// </summary>
	public void SimpleZoomSaveTime(float time)
	{
		if (isEditing)
		{
			isEditing = false;
		}

		editorUIControl.ResetAllMenuStates();

		markPlacer.SetMarkLabel(startIcon.gameObject, time);

		AddMark(MarkType.SimpleZoom, intellimarkStartTime, time);

		uiConfirmDialogue.transform.GetChild(5).gameObject.SetActive(true);
		uiConfirmDialogue.transform.GetChild(6).gameObject.SetActive(false);
	}

	/// <summary>
	/// Begins a zoom mark; the crop-and-zoom dialogue returns either a scale value or -1 to
	/// FinishZoom.
	/// </summary>
	public void StartZoom()
	{
		userAddMarkState = MarkingProcessState.VariableZoom;
		onMarkAddStart.Invoke();
		var currentPlayerTime = videoPanelController.GetCurrent().GetCurrentTime();
		var totalDuration = videoPanelController.GetCurrent().GetDuration();
		intellimarkStartTime = currentPlayerTime / 1000.0f;
		playPauseToggle.isOn = false;
		uiConfirmDialogue.ConfigureForCropAndZoom(FinishZoom);
		startIcon = markPlacer.PlaceMarkerIcon(MarkType.VariableZoom, currentPlayerTime / totalDuration, null, MarkIcon.SideType.Center);

		markCount++;
		if (markCount == 1)
		{
			onFirstMarkAdded.Invoke();
		}
	}

	/// <summary>
	/// -1 stands for a custom crop: the zoom icon is replaced by a ZoomToDefault icon labelled
	/// "Custom", and AddMark stores the crop border offsets. Any other value is stored as a
	/// VariableZoom scale, which its callback passes to SetVideoScreenScale.
	/// </summary>
	public void FinishZoom(float time) {
		if (isEditing)
		{
			isEditing = false;
		}

		var currentPlayerTime = videoPanelController.GetCurrent().GetCurrentTime();
		var totalDuration = videoPanelController.GetCurrent().GetDuration();
		editorUIControl.ResetAllMenuStates();
		if (time == -1)
		{
			Destroy(startIcon.gameObject);
			startIcon = markPlacer.PlaceMarkerIcon(MarkType.ZoomToDefault, currentPlayerTime/ totalDuration, null, MarkIcon.SideType.Center);
			markPlacer.SetMarkLabel(startIcon.gameObject, "Custom");
			AddMark(MarkType.ZoomToDefault, intellimarkStartTime, time);
			uiConfirmDialogue.transform.GetChild(5).gameObject.SetActive(true);
			uiConfirmDialogue.transform.GetChild(6).gameObject.SetActive(false);
		}
		else
		{
			markPlacer.SetMarkLabel(startIcon.gameObject, time);
			AddMark(MarkType.VariableZoom, intellimarkStartTime, time);
		}
	}

	/// <summary>
	/// Begins a loop; the playhead here becomes the loop start, and the confirm step gives the end
	/// and the repeat count.
	/// </summary>
	public void StartLoopMark()
	{
		userAddMarkState = MarkingProcessState.Loop;
		onMarkAddStart.Invoke();
		var currentPlayerTime = videoPanelController.GetCurrent().GetCurrentTime();
		var totalDuration = videoPanelController.GetCurrent().GetDuration();
		intellimarkStartTime = currentPlayerTime / 1000.0f;
		uiConfirmDialogue.ConfigureForLooping(ConfirmLoopClicked);
		playPauseToggle.isOn = false;

		startIcon = markPlacer.PlaceMarkerIcon(MarkType.Loop, currentPlayerTime / totalDuration, null, MarkIcon.SideType.Start);

		markCount++;
		if (markCount == 1)
		{
			onFirstMarkAdded.Invoke();
		}
	}

	/// <summary>
	/// The loop end defaults to the playhead at confirmation; AddMark stores it in Time and the
	/// start in Value.
	/// </summary>
	public void FinishLoopMark(int repeatCount)
	{
		if (isEditing)
		{
			isEditing = false;
		}

		markPlacer.SetMarkLabel(startIcon.gameObject, repeatCount);

		editorUIControl.ResetAllMenuStates();

		AddMark(MarkType.Loop, intellimarkStartTime, repeatCount: repeatCount);

		uiConfirmDialogue.transform.GetChild(5).gameObject.SetActive(true);
		uiConfirmDialogue.transform.GetChild(6).gameObject.SetActive(false);
	}

	/// <summary>
	/// While a jump is being placed, only the playlist buttons at playlistPosition + 1 and + 2 stay
	/// usable (position 2 leaves children 3 and 4); in any other state every button is disabled.
	/// </summary>
	public void DisableVideoInfoButtons() {
		if(userAddMarkState == MarkingProcessState.JumpForward)
		{
			for(var i = 0; i < playlistVideosContainer.transform.childCount; i++)
			{
				if(i == videoPanelController.playlistPosition + 1 || i == videoPanelController.playlistPosition + 2)
				{//do nothing
				}
				else
				{
					playlistVideosContainer.transform.GetChild(i).GetComponent<Button>().interactable = false;
				}
			}
		}
		else
		{
			foreach(Transform videoButton in playlistVideosContainer.transform)
			{
				videoButton.GetComponent<Button>().interactable = false;
			}
		}
	}

	/// <summary>
	/// Makes every playlist video button usable again.
	/// </summary>
	public void EnableVideoInfoButtons() {
		foreach(Transform videoButton in playlistVideosContainer.transform)
		{
			videoButton.GetComponent<Button>().interactable = true;
		}
	}

	public void ConfirmJumpForwardClicked()
	{
		var currentPlayerTime = videoPanelController.GetCurrent().GetCurrentTime() / 1000.0f;
		// Compares whole seconds: Convert.ToInt32 rounds to nearest, with ties to even. A start of
		// 10.4 and an end of 10.6 (10 vs 11) pass, while 10.2 and 10.4 (both 10) are rejected and
		// the dialogue is set up again.
		if (Convert.ToInt32(intellimarkStartTime) >= Convert.ToInt32(currentPlayerTime))
		{
			ModalPanel.Instance.ShowOkMessage("The video slider must be used to select an end point that is after the start point.", null,  "OK");
			uiConfirmDialogue.ConfigureForJump(ConfirmJumpForwardClicked);
			return;
		}

		FinishJumpForward();
	}

	public void ConfirmLoopClicked(int repeatCount)
	{
		var currentPlayerTime = videoPanelController.GetCurrent().GetCurrentTime() / 1000.0f;
		// Same whole-second rule as for jumps; a rejected end leaves the loop pending.
		if (Convert.ToInt32(intellimarkStartTime) >= Convert.ToInt32(currentPlayerTime))
		{
			ModalPanel.Instance.ShowOkMessage("The video slider must be used to select an end point that is after the start point.", null, "OK");
			uiConfirmDialogue.ConfigureForLooping(ConfirmLoopClicked);
			return;
		}

		FinishLoopMark(repeatCount);
	}

	/// <summary>
	/// Omitted arguments are filled from the current video: stopTimeMs from the playhead,
	/// durationMs from its duration, endTime = stopTimeMs / 1000, and the file path and id. After
	/// storing the mark it registers the callback and places the stop icon. Unless isNextVideo is
	/// set, it also adds the info button and clears the pending state; onMarkAdded always fires.
	/// </summary>
	void AddMark(MarkType type, float startTime, float endTime = float.NaN, int repeatCount = 0, string filePath = null, int uniqueID = -1, float stopTimeMs = float.NaN, float durationMs = float.NaN, bool isNextVideo = false, string annotationText = null) {
		// NegativeInfinity left by Cancel or a finished mark also lands here, so a Finish call
		// without a pending Start throws.
		if (startTime < 0) {
			throw new Exception("intellimarkStartTime < 0");
		}

		if(float.IsNaN(stopTimeMs))
		{
			// When no value is given, stopTimeMs is the current playhead. It becomes the default
			// end time and the stop icon position, while durationMs holds the duration.
			stopTimeMs = videoPanelController.GetCurrent().GetCurrentTime();
		}

		if(float.IsNaN(durationMs))
		{
			durationMs = videoPanelController.GetCurrent().GetDuration();
		}

		if(float.IsNaN(endTime))
		{
			endTime = stopTimeMs/1000f;
		}

		if(filePath == null)
		{
			filePath = videoPanelController.GetCurrent().filePath;
		}
		if(uniqueID == -1)
		{
			uniqueID = videoPanelController.GetMarkCollection().UniqueID;
		}

		TimelineTrigger mark = null;
		if (type == MarkType.Loop)
		{
			Debug.Log("AddMark repeatCount: " + repeatCount);
			// Arguments are swapped for loops, so the document's Time gets the loop end and Value
			// gets the loop start.
			mark = intellimark.AddMark(filePath, uniqueID, type, endTime, startTime, durationMs / 1000.0f, repeatCount, null, null);
		}
		else if (type == MarkType.ZoomToDefault)
		{
			// Stored in the order offsetMax.y, offsetMax.x, offsetMin.y, offsetMin.x;
			// HandleMarkInfoButtonEdit rebuilds the vectors from these same indices.
			float[] offsets = new float[4];
			offsets[0] = zoomCropAreaBorder.GetComponent<RectTransform>().offsetMax.y;
			offsets[1] = zoomCropAreaBorder.GetComponent<RectTransform>().offsetMax.x;
			offsets[2] = zoomCropAreaBorder.GetComponent<RectTransform>().offsetMin.y;
			offsets[3] = zoomCropAreaBorder.GetComponent<RectTransform>().offsetMin.x;

			mark = intellimark.AddMark(filePath, uniqueID, type, startTime, endTime, durationMs / 1000.0f, 0, offsets, null);

			// After capture, the crop border is reset, the crop area updated and every panel
			// seeked 250 ms ahead.
			zoomCropAreaBorder.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
			zoomCropAreaBorder.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
			cropAndZoomHandler.UpdateCropArea();
			videoPanelController.SeekAll(videoPanelController.GetCurrent().GetCurrentTime() + 250);
		}
		else if (type == MarkType.Annotation)
		{
			mark = intellimark.AddMark(filePath, uniqueID, type, startTime, endTime, durationMs / 1000.0f, 0, null, annotationText);
		}
		else
		{
			mark = intellimark.AddMark(filePath, uniqueID, type, startTime, endTime, durationMs / 1000.0f, 0, null, null);
		}
		RegisterMarkCallbackForMediaBehavior(uniqueID, type);

		RectTransform stopIcon = null;

		switch (type)
		{
			case MarkType.JumpForward:
				if (!isNextVideo)
				{
					// A stop icon is placed only for the video the jump ends in: 45000 of 90000 ms
					// gives 0.5.
					stopIcon = markPlacer.PlaceMarkerIcon(MarkType.JumpForward, stopTimeMs / durationMs, null, MarkIcon.SideType.Right);
				}
				break;

			case MarkType.Loop:
				stopIcon = markPlacer.PlaceMarkerIcon(MarkType.Loop, stopTimeMs / durationMs, null, MarkIcon.SideType.Right);
				break;

			case MarkType.SimpleZoom:
			case MarkType.VariableZoom:
			case MarkType.ZoomToDefault:
			case MarkType.Annotation:
				break;

			default:
				throw new NotImplementedException(type.ToString());
		}

		// A mark added for the previous video only stores data and registers its callback; the
		// pending state stays for the call that owns it.
		if (!isNextVideo)
		{
			GameObject startIconObj = startIcon.gameObject;
			GameObject stopIconObj = null;
			if (stopIcon != null)
			{
				stopIconObj = stopIcon.gameObject;
			}
			var markName = intellimark.GetMarkCollection(uniqueID).Name;
			markName = Path.GetFileNameWithoutExtension(markName);
			intellimarkInfoButtonController.AddButton(
				intellimarkStartTime, 
				endTime, 
				repeatCount, 
				markName, 
				type, 
				() => { HandleMarkInfoButtonClicked(mark, startIconObj, stopIconObj); }, 
				() => { HandleMarkInfoButtonEdit(mark, startIconObj, stopIconObj); }
			);

			startIcon = null;
			intellimarkStartTime = float.NegativeInfinity;
			onMarkAddEnd.Invoke();
			userAddMarkState = MarkingProcessState.Nothing;
		}
		onMarkAdded.Invoke(type);
	}

	/// <summary>
	/// Registers at most one document callback per video id and mark type; repeat calls do nothing,
	/// and types outside the switch get no callback.
	/// </summary>
	void RegisterMarkCallbackForMediaBehavior(int uniqueID, MarkType type) {
		var key = new KeyValuePair<int, MarkType>(uniqueID, type);
		if (!registeredListeners.Contains(key))
		{
			registeredListeners.Add(key);

			switch (type)
			{
				case MarkType.SimpleZoom:
					intellimark.RegisterCallback(type, uniqueID, delegate (float currentTime, float[] param, string desc)
					{
						// The speed value is applied as the playback rate on every panel.
						foreach (var videoPanel in videoPanelController.GetComponent<VideoPanelController>().videoPanels)
						{
							videoPanel.videoPanelHandler.mediaPlayer.Control.SetPlaybackRate(currentTime);
						}
					});
					break;
				case MarkType.VariableZoom:
					intellimark.RegisterCallback(type, uniqueID, delegate (float currentTime, float[] param, string desc)
					{
						videoPanelController.SetVideoScreenScale(currentTime);
					});
					break;
				case MarkType.ZoomToDefault:
					intellimark.RegisterCallback(type, uniqueID, delegate (float currentTime, float[] param, string desc) { 
						// Crop values are applied except while a VariableZoom is being placed
						// during an edit; both conditions must hold to skip.
						if (!isEditing || userAddMarkState != MarkingProcessState.VariableZoom)
						{
							videoPanelController.SetVideoScreenCropValues(param);
						}
					});
					break;
				case MarkType.JumpForward:
					intellimark.RegisterCallback(type, uniqueID, delegate (float timeToJumpTo, float[] param, string desc) {
						// Seconds to ms: 12.5 becomes 12500, and FinishSeek holds checks until the
						// player passes 12510 ms.
						timeToJumpTo = timeToJumpTo * 1000.0f;

						Debug.LogFormat("onChangedListener - current: {0}  jump to: {1}", videoPanelController.GetCurrent().mediaPlayer.Control.GetCurrentTimeMs(), timeToJumpTo );

						foreach (var videoPanel in videoPanelController.GetComponent<VideoPanelController>().videoPanels)
						{
							videoPanel.videoPanelHandler.mediaPlayer.Control.Seek(timeToJumpTo);
							playlistController.CheckTime(videoPanelController.GetMarkCollection().UniqueID, timeToJumpTo);
						}
						StartCoroutine(FinishSeek(videoPanelController.GetCurrent().mediaPlayer, timeToJumpTo + 10));
					});
					break;
				case MarkType.Loop:
					intellimark.RegisterCallback(type, uniqueID, delegate (float timeToJumpTo, float[] param, string desc)
					{
						// waitingOnLoop allows one seek per pass. Example: a loop start of 5 s
						// seeks to 5000 ms, sets resumeTime to 5, and CheckMarkTriggers returns
						// early until the playhead exceeds 5 s.
						if (!waitingOnLoop)
						{
							timeToJumpTo = timeToJumpTo * 1000.0f;
							foreach (var videoPanel in videoPanelController.GetComponent<VideoPanelController>().videoPanels)
							{
								videoPanel.videoPanelHandler.mediaPlayer.Control.Seek(timeToJumpTo);
								playlistController.CheckTime(videoPanelController.GetMarkCollection().UniqueID, timeToJumpTo);
							}
							StartCoroutine(FinishSeek(videoPanelController.GetCurrent().mediaPlayer, timeToJumpTo));

							resumeTime = (timeToJumpTo/1000f);
							waitingOnLoop = true;
							CheckMarkTriggers(LastTime-0.001f);
						}
					});
					break;
				case MarkType.Annotation:
					intellimark.RegisterCallback(type, uniqueID, delegate (float currentTime, float[] param, string desc) {

						//check if its at the start or end of annotation text
						//if at start. show the annotation
						if (currentTime == 1 || currentTime == 2)
						{
							//remember whether we are seeking back to the annotation
							if(currentTime == 2)
							{
								isSeekingBackToAnnotation = true;
							}
							else
							{
								isSeekingBackToAnnotation = false;	
							}
							// The description is parsed as JSON and shown one entry per line,
							// joined with newlines.
							List<string> jsonLines = ParseJsonObject(desc);

							annotationText.GetComponent<Text>().text = null;
							annotationText.GetComponent<Text>().text = jsonLines[0];

							for(var i = 1; i < jsonLines.Count; i++)
							{
								annotationText.GetComponent<Text>().text = annotationText.GetComponent<Text>().text + "\n" + jsonLines[i];
							}

							//show annotation canvas
							annotationText.transform.parent.gameObject.SetActive(true);
						}
						else if (currentTime == -1 && !isSeekingBackToAnnotation)
						{
							//if at end of annotation text
							//if seeking back to an annotation then don't remove it
							//hide the annotation
							annotationText.transform.parent.gameObject.SetActive(false);						
						}
					
					});
				

					break;

				default:
					break;
			}
		}
	}

	/// <summary>
	/// Turns JSON text into display lines, going at most 10 levels deep.
	/// </summary>
	List<string> ParseJsonObject(string jsonObject)
	{
		List<string> jsonLines = new List<string>();
		RecurseJsonObject(jsonLines, jsonObject, 10);
		return jsonLines;
	}

	/// <summary>
	/// Each property becomes "label:     value", with one tab of indent per level. Arrays are
	/// flattened, so {"b":[2,3]} gives "b:     (2, 3)", and a nested object gives "c:" followed by
	/// its properties one tab deeper; objects past maxRecursionDepth are dropped.
	/// </summary>
	void RecurseJsonObject(List<string> jsonLines, string jsonObject, int maxRecursionDepth, int recursionDepth = 0) {
		string indent = "";

		for (var i = 0; i < recursionDepth; i++)
		{
			indent = indent + "\t";
		}

		try
		{
			foreach (var outLine in JObject.Parse(jsonObject))
			{
				var label = outLine.Key;
				var value = outLine.Value.ToString();
				if (outLine.Value is JArray)
				{
					value = "(";
					foreach (var innerLine in outLine.Value)
					{
						value = value + innerLine.ToString() + ", ";
					}
					value = value.TrimEnd().TrimEnd(',')  + ")";
					jsonLines.Add(indent + label + ":     " + value);
				}
				else if (outLine.Value is JObject)
				{
					if (recursionDepth >= maxRecursionDepth)
					{
						continue;
					}
					else if (!string.IsNullOrEmpty(value))
					{
						jsonLines.Add(indent + label + ":");
						RecurseJsonObject(jsonLines, value, maxRecursionDepth, recursionDepth + 1);
					}
					else
					{
						jsonLines.Add(indent + label + ":     " + value);
					}
				}
				else
				{
					jsonLines.Add(indent + label + ":     " + value);
				}
			}
		}
		catch (Exception e)
		{
			// On a parse error the message, stack trace and raw text are appended between blank
			// lines, after any lines added before the error.
			jsonLines.Add("");
			jsonLines.Add(e.Message);
			jsonLines.Add(e.StackTrace);
			jsonLines.Add("Unparsed: "+jsonObject);
			jsonLines.Add("");
		}
	}

	/// <summary>
	/// isSeekingBackToAnnotation keeps a shown annotation visible through the -1 end signal;
	/// waitingOnLoop and resumeTime pause checks after a loop seek; isAfterSeekRunning pauses them
	/// while FinishSeek waits.
	/// </summary>
	bool isSeekingBackToAnnotation;
	bool waitingOnLoop;
	float resumeTime;
	bool isAfterSeekRunning;

	/// <summary>
	/// Only one instance runs at a time. It waits for the seek to finish, then until the player
	/// time passes realTime or 2 s of real time go by, and keeps CheckMarkTriggers idle throughout.
	/// </summary>
	IEnumerator FinishSeek(MediaPlayer mediaPlayer, float realTime) {
		if (isAfterSeekRunning)
		{
			yield break;
		}
		isAfterSeekRunning = true;
		while (mediaPlayer.Control.IsSeeking())
			yield return new WaitForEndOfFrame();
		
		
		var startTime = Time.realtimeSinceStartup;

		while (mediaPlayer.Control.GetCurrentTimeMs() <= realTime)
		{
			//time out, because the player may never reach the target time
			if(Time.realtimeSinceStartup - startTime >= 2.0f)
			{
				break;
			}
			yield return new WaitForEndOfFrame();
		}
		isAfterSeekRunning = false;
	}

	/// <summary>
	/// Abandons the mark being placed: the start icon is destroyed, the autosave runs through
	/// onMarkAddEnd, the crop border is reset, and the markCount increment from Start is undone.
	/// The trigger check then reruns just below the last time.
	/// </summary>
	public void Cancel()
	{
		if (startIcon != null)
		{
			Destroy(startIcon.gameObject);
		}
		else
		{
			Debug.Log("startIcon is null");
		}
		startIcon = null;

		intellimarkStartTime = float.NegativeInfinity;
		onMarkAddEnd.Invoke();

		zoomCropAreaBorder.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
		zoomCropAreaBorder.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
		cropAndZoomHandler.UpdateCropArea();

		markCount--;
		if (markCount == 0)
		{
			onAllMarksCleared.Invoke();
		}

		if (markCount < 0)
		{
			Debug.LogError("mark count is less than 0!!");
		}

		CheckMarkTriggers(LastTime-0.001f);
		onMarkCancelled.Invoke();
		userAddMarkState = MarkingProcessState.Nothing;
	}

	/// <summary>
	/// Set only inside HandleJumpNextVideoYes, so restarting a jump in the next video does not fire
	/// onMarkAddStart again.
	/// </summary>
	bool skipOnMarkAddStart;

	/// <summary>
	/// True from the edit button until the next Finish method; DestroyMarkInfoButton and the
	/// ZoomToDefault callback both read it.
	/// </summary>
	public bool isEditing = false;
	public bool sceneReloaded = false;
	public TimelineTrigger markBeingEdited;
	public float[] oldCropAreaOffsets = new float[4];

	/// <summary>
	/// Editing deletes the mark and its icons, then lets the user place it again. For ZoomToDefault
	/// the scale goes back to 1 and the crop border is rebuilt from the stored offsets before the
	/// dialogue opens.
	/// </summary>
	void HandleMarkInfoButtonEdit(TimelineTrigger mark, GameObject startIcon, GameObject stopIcon)
	{
		isEditing = true;

		uiConfirmDialogue.transform.GetChild(5).gameObject.SetActive(false);
		uiConfirmDialogue.transform.GetChild(6).gameObject.SetActive(true);

		markBeingEdited = mark;

		intellimark.DeleteMark(mark);
		markCount--; 

		if (startIcon != null)
		{
			markPlacer.RemoveMarkerIcon(startIcon.gameObject);
		}

		if (stopIcon != null)
		{
			markPlacer.RemoveMarkerIcon(stopIcon);
		}

		if (mark.Type == MarkType.ZoomToDefault)
		{
			videoPanelController.SetVideoScreenScale(1);

			zoomCropAreaBorder.GetComponent<RectTransform>().offsetMax = new Vector2(mark.Offsets[1], mark.Offsets[0]);
			zoomCropAreaBorder.GetComponent<RectTransform>().offsetMin = new Vector2(mark.Offsets[3], mark.Offsets[2]);
			cropAndZoomHandler.UpdateCropArea();
		}

		HandleEditButtonsAction(mark);
	}

	void HandleEditButtonsAction(TimelineTrigger mark)
	{
		// Time in ms for seeking: 12.3 s gives 12300.
		var markIconTimeMS = mark.Time * 1000f;

		
		// Offers two ways to redo a mark: restart from the current playhead, or seek every panel
		// to the mark's old start first. Types not handled here, such as Annotation, only get the
		// dropdowns hidden.
		uiConfirmDialogue.HideDropdowns();
		if (mark.Type == MarkType.ZoomToDefault)
		{
			uiConfirmDialogue.SetMessage("Set new mark time", null, delegate
			{//going to edit again
				StartZoom();
			}, delegate
			{//just want to set time
				videoPanelController.SeekAll(markIconTimeMS);
				videoPanelController.SetVideoScreenScale(1);
				StartZoom();
			});
			editorUIControl.ShowMarkConfirmDialogue(true);
		}
		else if (mark.Type == MarkType.SimpleZoom)
		{
			uiConfirmDialogue.SetMessage("Set new mark time", null, delegate
			{
				StartSpeedMark();
			}, delegate
			{
				videoPanelController.SeekAll(markIconTimeMS);
				StartSpeedMark();
			});
			editorUIControl.ShowMarkConfirmDialogue(true);
		}
		else if (mark.Type == MarkType.JumpForward)
		{
			uiConfirmDialogue.SetMessage("Set new jump start time", null, delegate
			{
				StartJumpForward();
			}, delegate
			{
				videoPanelController.SeekAll(markIconTimeMS);
				StartJumpForward();
			});
			editorUIControl.ShowMarkConfirmDialogue(true);
		}
		else if (mark.Type == MarkType.Loop)
		{
			uiConfirmDialogue.SetMessage("Set new loop start time", null, delegate
			{//going to edit again, no need to seek
				StartLoopMark();
			}, delegate
			{//just want to set time
				videoPanelController.SeekAll(mark.Value * 1000f);//the loop start is stored in Value
				StartLoopMark();
			});
			editorUIControl.ShowMarkConfirmDialogue(true);
		}
	}


	/// <summary>
	/// The button is destroyed after at least 1 s, once isEditing is false, checked every 0.25 s.
	/// </summary>
	public void RemoveMarkInfoButtonAfterEdit(GameObject markInfoButton)
	{
		StartCoroutine(DestroyMarkInfoButton(markInfoButton));
	}
	IEnumerator DestroyMarkInfoButton(GameObject markInfoButton)
	{
		yield return new WaitForSeconds(1.0f);
		while (isEditing == true)
		{
			yield return new WaitForSeconds(0.25f);
		}
		Destroy(markInfoButton);
		yield break;
	}

	/// <summary>
	/// Deletes a mark for good: its icons go, a ZoomToDefault resets the scale, a SimpleZoom calls
	/// FastForward, triggers are rechecked, markCount drops, Unsaved is set and onMarkRemoved
	/// fires.
	/// </summary>
	void HandleMarkInfoButtonClicked(TimelineTrigger mark, GameObject startIcon, GameObject stopIcon)
	{
		intellimark.DeleteMark(mark);
		if (startIcon != null)
		{
			markPlacer.RemoveMarkerIcon(startIcon.gameObject);
		}
		else
		{
			Debug.LogError("startIcon cannot be removed. It is null.");
		}

		if (stopIcon != null)
		{
			markPlacer.RemoveMarkerIcon(stopIcon);
		}

		if (mark.Type == MarkType.ZoomToDefault)
		{
			videoPanelController.SetVideoScreenScale(1);
		}
		else if (mark.Type == MarkType.SimpleZoom)
		{
			videoPanelController.FastForward();
		}

		CheckMarkTriggers(LastTime-0.001f);
		markCount--;

		if (markCount == 0)
		{
			onAllMarksCleared.Invoke();
		}
		Unsaved = true;

		if (markCount < 0)
		{
			Debug.LogError("mark count is less than 0!!");
		}

		onMarkRemoved.Invoke(mark.Type);
	}

	/// <summary>
	/// Tells the document which video is current, except during a load.
	/// </summary>
	void SwitchVideo(string filePath, int mediaId, VideoPanel videoPanel)
	{
		if (isLoading)
		{
			return;
		}

		intellimark.SetCurrentVideo(filePath, mediaId);
	}

	/// <summary>
	/// Runs for each video sent to a panel. On the first crossing, a pending jump saves the left
	/// video's start, duration, path and id, then restarts in the new video, so FinishJumpForward
	/// later writes both marks. On a second crossing, it restarts after 1 s at the saved start. Any
	/// other pending mark is cancelled with a message. Cancel and StartJumpForward keep markCount
	/// even.
	/// </summary>
	public void HandleJumpNextVideoYes(string url)
	{
		if (userAddMarkState == MarkingProcessState.JumpForward)
		{
			skipOnMarkAddStart = true;

			if (isNextVideo)
			{
				Cancel();
				isNextVideo = false;
				audioPlaylistTab.interactable = false;
				StartCoroutine(HandleJumpNextVideoYesCO());
			}
			else
			{
				// Read before Cancel, which resets intellimarkStartTime: 30.5 s becomes 30500 ms.
				previousVideoJumpStartTime = intellimarkStartTime *1000;
				Cancel();
				lastVideoDurationMs = totalTimeMs;
				lastVideoFilePath = videoFilePath;
				lastVideoUniqueID = videoUniqueID;
				isNextVideo = true;
				audioPlaylistTab.interactable = false;
				StartJumpForward();
			}

			skipOnMarkAddStart = false;
		}
		else
		{
			if (userAddMarkState != MarkingProcessState.Nothing)
			{
				var errorString = "";

				switch (userAddMarkState)
				{
					case MarkingProcessState.VariableZoom:
						errorString = "Zoom marks cannot span multiple videos.";
						break;
					case MarkingProcessState.SimpleZoom:
						errorString = "Speed marks cannot span multiple videos.";
						break;
					case MarkingProcessState.Loop:
						errorString = "Loop marks cannot span multiple videos.";
						break;
					default:
						errorString = "Oops! Something went terribly wrong!";
						break;
				}
				Cancel();
				ModalPanel.Instance.ShowOkMessage(errorString, null, "OK");
			}
		}
	}

	/// <summary>
	/// The current jump's video data as recorded by StartJumpForward, and below it the copy kept
	/// for the previous video once a jump crosses into the next one.
	/// </summary>
	float totalTimeMs;
	string videoFilePath;
	int videoUniqueID;

	float lastVideoDurationMs;
	string lastVideoFilePath;
	int lastVideoUniqueID;
	bool isNextVideo;
	float previousVideoJumpStartTime;

	/// <summary>
	/// Waits 1 s, seeks every panel to the saved start in ms and starts the jump again.
	/// </summary>
	IEnumerator HandleJumpNextVideoYesCO()
	{
		yield return new WaitForSeconds(1.0f);
		videoPanelController.SeekAll(previousVideoJumpStartTime);
		StartJumpForward();
		yield break;
	}

	/// <summary>
	/// These wrappers pass their arguments straight to the document.
	/// </summary>
	public void AddJumpToNextVideoToIntellimark(int id, string time)
	{
		intellimark.AddJumpToNextVideo(id, time);
	}

	public void ReplaceVideoPath(int id, string path)
	{
		intellimark.SwapURL(id, path);
	}

	public void HandleVolumeChangeKeyframe(int id, float volume)
	{
		intellimark.UpdateVolumeForVideo(id, volume);
	}

	/// <summary>
	/// With unsaved work, unless the global state is newFile, the unsaved panel is shown and
	/// isNewPresentation makes the later choice lead back here. Otherwise the panels are cleared,
	/// the registration info hidden, the PlayerPrefs flag set to 1 and the scene reloaded by name.
	/// </summary>
	public void HandleNewPresentation()
	{
		if (Unsaved && !GlobalStateManager.IsGlobalState(GlobalStateManager.StateType.newFile))
		{
			//if true a modal should pop up
			isNewPresentation = true;
			editorUIControl.ShowUnsavedPanel();
		}
		else
		{
			videoPanelController.ClearAllVideoPanels();

			productRegistrationHandler.HideRegisteredInformation();
			PlayerPrefs.SetInt("isNewPresentation", 1);
			SceneManager.LoadScene("VideoHOP_Scene");
		}
	}

	/// <summary>
	/// Quit hook: returning false cancels the quit. Mobile always quits after closing the first
	/// panel's media; on other platforms unsaved work shows the panel and blocks the quit, and
	/// otherwise the media is closed and the quit goes ahead.
	/// </summary>
	bool CheckQuitStatus()
	{
		MediaPlayer player = videoPanelController.videoPanels[0].videoPanelHandler.mediaPlayer;


		if (Application.isMobilePlatform)
		{
			player.CloseMedia();
			return true;
		}

		if (Unsaved)
		{
			isNewPresentation = false;
			editorUIControl.ShowUnsavedPanel();
			return false;
		}
		else
		{
			//need to close AVPro media player to prevent crash
			player.CloseMedia();
			return true;
		}
	}

	/// <summary>
	/// Set by starting, deleting or re-pathing marks and by CancelUnsaved; cleared by saving,
	/// loading and discarding.
	/// </summary>
	public bool Unsaved;

	bool isNewPresentation = false;

	/// <summary>
	/// Opens the save browser and listens for its first close. Only if Unsaved is false by then is
	/// the autosave deleted and SavingState run, which leads to a new presentation when
	/// isNewPresentation is set and to quitting otherwise.
	/// </summary>
	public void SaveUnsaved()
	{
		if (isNewPresentation)
		{	//this will only be true when OpenNewPresentation CheckQuitStatus has already been called
			// so no need to do it again
			saveIntellimarkFileBrowser.enabled = true;
			saveIntellimarkFileBrowser.onDisabled.AddListener(delegate
			{
				// Heard once, as a later close of the browser is not this prompt's; closed without a save, the work stays.
				saveIntellimarkFileBrowser.onDisabled.RemoveAllListeners();
				if (Unsaved) return;
				if (File.Exists(TempSavePath))
				{//delete temp file on save so you cant reload it later
					System.IO.File.Delete(TempSavePath);
				}
				StartCoroutine(SavingState(false));
				//after finished saving, go to new presentation
			});

			isNewPresentation = false;
		}
		else
		{
			saveIntellimarkFileBrowser.enabled = true;
			saveIntellimarkFileBrowser.onDisabled.AddListener(delegate
			{
				saveIntellimarkFileBrowser.onDisabled.RemoveAllListeners();
				if (Unsaved) return;
				if (File.Exists(TempSavePath))
				{//delete temp file on save so you cant reload it later
					System.IO.File.Delete(TempSavePath);
				}
				StartCoroutine(SavingState(true));
			});
		}
	}

	/// <summary>
	/// Two seconds after clearing Unsaved, either closes the first player and quits, or calls
	/// HandleNewPresentation, which now reloads the scene because nothing is unsaved.
	/// </summary>
	IEnumerator SavingState(bool quitAfterSave)
	{
		Unsaved = false;
		yield return new WaitForSeconds(2.0f);
		if(quitAfterSave)
		{
			MediaPlayer player = videoPanelController.videoPanels[0].videoPanelHandler.mediaPlayer;
			player.CloseMedia();
			Application.Quit();
		} else
		{
			HandleNewPresentation();
		}

		yield break;
	}

	/// <summary>
	/// Discards the work: Unsaved is cleared and the autosave deleted, then either a new
	/// presentation starts or the app quits; the quit hook then allows it because Unsaved is false.
	/// </summary>
	public void NoSaveUnsaved(){
		if (isNewPresentation) {
			Unsaved = false;
			if (File.Exists(TempSavePath))
			{//delete temp file on save so you cant reload it later
				System.IO.File.Delete(TempSavePath);
			}
			SetUpWizardHandler.isNewPresentation = true;
			HandleNewPresentation();
		} else {
			Unsaved = false;
			if (File.Exists(TempSavePath))
			{//delete temp file on save so you cant reload it later
				System.IO.File.Delete(TempSavePath);
			}
			//need to close AVPro media player to prevent crash
			MediaPlayer player = videoPanelController.videoPanels[0].videoPanelHandler.mediaPlayer;
			player.CloseMedia();
			Application.Quit();
		}
	}

	/// <summary>
	/// Keeps the work and abandons the pending quit or new presentation, with Unsaved left true.
	/// </summary>
	public void CancelUnsaved()
	{
		Unsaved = true;
		editorUIControl.ResetAllMenuStates();
	}
}
