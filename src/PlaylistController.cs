/*
 * Keeps a music playlist in step with a sequence of videos by treating each list as one continuous
 * timeline built from per-file durations. Files added with SetMusic or SetVideo start with
 * duration 0. Probes queued in fileDurationChecks run one after another on the shared
 * fileDurationChecker, write the measured duration back into the item and add it to the list's
 * total. CheckTime maps a video-relative time onto the music timeline, loads the matching music
 * file into playlistHandler and seeks it; when a new file is loaded, the seek waits until
 * FirstFrameReady. Update then mirrors play, pause and playback rate from the video panel
 * controller.
 */
using System.Collections.Generic;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PlaylistController : MonoBehaviour {
	[SerializeField]
	private VideoPanelController videoPanelController;
	[SerializeField]
	private VideoPanelHandler playlistHandler;
	[SerializeField]
	private VideoPanelHandler fileDurationChecker;
	public OnMusicSetEvent onMusicSet;
	[SerializeField]
	private Slider audioSlider;
	/// <summary>
	/// Running sum of the measured music durations, which also becomes audioSlider.maxValue.
	/// </summary>
	private float musicPlaylistDurationMs;
	private float videoPlaylistDurationMs;
	/// <summary>
	/// Next id handed out by SetMusic; it only ever grows, so ids stay unique while positions
	/// change and entries are removed.
	/// </summary>
	private int musicPlaylistID;
	/// <summary>
	/// Index in musicPlaylist of the file loaded in playlistHandler; MoveInMusicPlaylist keeps it
	/// on the same song.
	/// </summary>
	private int currentPlaylistPosition;
	private bool isPlaying;
	/// <summary>
	/// True while the current video time falls inside the music timeline; Update does no syncing
	/// while it is false.
	/// </summary>
	private bool isWithinPlaylistDuration;
	/// <summary>
	/// Forces the next CheckTime to reload even when the found index equals
	/// currentPlaylistPosition, since that index now holds a different file.
	/// </summary>
	private bool currentAudioIsRemoved;
	/// <summary>
	/// Which queued probe in fileDurationChecks is running.
	/// </summary>
	private int currentFileIndex;
	/// <summary>
	/// Set when a new file is loaded; the seek to seekTimeTarget waits for FirstFrameReady, and
	/// Update skips syncing meanwhile.
	/// </summary>
	private bool isWaitingToSeek;
	private float seekTimeTarget;
	[System.Serializable]
	public struct PlayListItem {
		public string fileName {
			get;
			private set;
		}
		public int id {
			get;
			private set;
		}
		public float duration {
			get;
			set;
		}
		/// <summary>
		/// Index of the item in its list; CheckTime and AdjustSliderPosition sum durations by list
		/// index up to it, so it has to match the item's place in the list.
		/// </summary>
		public int playlistPosition {
			get;
			set;
		}
		public float volume;
		public PlayListItem(string name, int id, float duration, int playlistPosition, float volume = 0.5f) {
			fileName = name;
			this.id = id;
			this.duration = duration;
			this.playlistPosition = playlistPosition;
			this.volume = volume;
		}
	}
	private List<PlayListItem> musicPlaylist = new List<PlayListItem>();
	public List<PlayListItem> MusicPlayList {
		get { return musicPlaylist; }
	}
	private List<PlayListItem> videoPlaylist = new List<PlayListItem>();
	/// <summary>
	/// Queue of pending duration probes; only the first is started by SetMusic or SetVideo, and
	/// each finished probe starts the next.
	/// </summary>
	private List<System.Collections.IEnumerator> fileDurationChecks = new List<System.Collections.IEnumerator>();

	private void Awake() {
		// Routes the playlist player's events, including FinishedPlaying for advancing songs, to
		// PlaylistEventHandler.
		playlistHandler.mediaPlayer.Events.AddListener(PlaylistEventHandler);
	}

	private void Update() {
		if (isWithinPlaylistDuration && !isWaitingToSeek) {
			if (playlistHandler.mediaPlayer.Control != null) {
				AdjustSliderPosition();
				isPlaying = playlistHandler.mediaPlayer.Control.IsPlaying();
				// Music follows the video panel's play state; PlayMusic and PauseMusic run only on
				// a mismatch, not every frame.
				if (videoPanelController.IsPlaying && !isPlaying) {
					PlayMusic();
				}
				if (!videoPanelController.IsPlaying && isPlaying) {
					PauseMusic();
				}
				// When the rate differs from the longest video's, copy it and re-run CheckTime so
				// the music position lines up again at the new rate.
				if (playlistHandler.mediaPlayer.Control.GetPlaybackRate() != videoPanelController.GetMaxLengthVideoPaneHandler().mediaPlayer.Control.GetPlaybackRate()) {
					playlistHandler.mediaPlayer.Control.SetPlaybackRate(videoPanelController.GetMaxLengthVideoPaneHandler().mediaPlayer.Control.GetPlaybackRate());
					CheckTime(videoPanelController.GetMarkCollection().UniqueID, videoPanelController.GetMaxLengthVideoPaneHandler().GetCurrentTime());
				}
			}
		}
	}

	public void SetMusic(string filePath) {
		SetMusic(filePath,0.5f);
	}

	public void SetMusic(string filePath, float volume) {
		// The new item starts with duration 0 and takes the end of the list as its position; its
		// probe later fills in the duration.
		PlayListItem item = new PlayListItem(filePath, musicPlaylistID, 0, musicPlaylist.Count);
		item.volume = volume;
		musicPlaylist.Add(item);
		// Start the probe only when none is queued; otherwise the running chain reaches it in
		// turn.
		if (fileDurationChecks.Count == 0) {
			fileDurationChecks.Add(GetFileDurationSec(item, AdjustMusicPlaylistDuration, true));
			StartCoroutine(fileDurationChecks[0]);
		} else {
			fileDurationChecks.Add(GetFileDurationSec(item, AdjustMusicPlaylistDuration, true));
		}

		if (onMusicSet != null) {
			onMusicSet.Invoke(filePath, musicPlaylistID, videoPanelController.videoPanels[0]);
		}

		// Sync the volume sliders of any info buttons showing this file.
		for (int i = 0; i < VideoInfoButtonController.videoInfoButtons.Count; i++) {
			if (VideoInfoButtonController.videoInfoButtons[i].FilePath == item.fileName) {
				VideoInfoButtonController.videoInfoButtons[i].volumeSlider.value = item.volume;
			}
		}
		//If the new file is the only file in the playlist, just set up the handler. Check done after the duration test has been enqueued.
		if (musicPlaylist.Count == 1) {
			SetHandlerVideo(filePath, item.id, item.volume);
		}
		// Incremented last, so the event, the probe and SetHandlerVideo above all use this item's
		// id.
		musicPlaylistID++;
	}

	private void SetHandlerVideo(string fileName, int id, float newVolume) {
		playlistHandler.SetVideo(fileName);
		playlistHandler.SetVolume(newVolume);
		// Finds the position by id rather than by name, so duplicate files in the list stay
		// distinct.
		foreach (PlayListItem item in musicPlaylist) {
			if (item.id == id) {
				currentPlaylistPosition = item.playlistPosition;
			}
		}
		CheckTime(videoPanelController.GetMarkCollection().UniqueID, videoPanelController.GetMaxLengthVideoPaneHandler().GetCurrentTime());
	}

	private void PlaylistEventHandler(MediaPlayer mediaPlayerEventSender, MediaPlayerEvent.EventType eventType, ErrorCode errorCode) {
		switch (eventType) {
			case MediaPlayerEvent.EventType.FirstFrameReady:
				// A seek requested by CheckTime while the file was loading is applied once the
				// first frame exists.
				if (isWaitingToSeek) {
					playlistHandler.mediaPlayer.Control.Seek(seekTimeTarget);
					AdjustSliderPosition();
					isWaitingToSeek = false;
				}
				break;
			case MediaPlayerEvent.EventType.FinishedPlaying:
				// At the end of a song, load the next one; after the last song, music pauses and
				// syncing stops until a CheckTime call finds the time inside the playlist again.
				if (currentPlaylistPosition != musicPlaylist.Count - 1) {
					currentPlaylistPosition++;

					if (currentPlaylistPosition >= musicPlaylist.Count) {
						playlistHandler.mediaPlayer.Control.Seek(musicPlaylist[currentPlaylistPosition].duration - 1);
						isWithinPlaylistDuration = false;
						PauseMusic();
						return;
					}

					SetHandlerVideo(musicPlaylist[currentPlaylistPosition].fileName, musicPlaylist[currentPlaylistPosition].id, musicPlaylist[currentPlaylistPosition].volume);
				} else {
					isWithinPlaylistDuration = false;
					PauseMusic();
				}
				break;
		}
		if (errorCode != ErrorCode.None) {
			Debug.LogFormat("Song: '{0}' Could not be played. Error Code: {1}", mediaPlayerEventSender.m_VideoPath, errorCode);
		}
	}

	public void PlayMusic() {
		playlistHandler.Play();
		isPlaying = true;
	}

	public void PauseMusic() {
		playlistHandler.Pause();
		isPlaying = false;
	}

	/// <summary>
	/// timePosition is stored as the item's playlistPosition, which CheckTime uses as an index into
	/// videoPlaylist.
	/// </summary>
	public void SetVideo(string fileName, int id, int timePosition) {
		PlayListItem newItem = new PlayListItem(fileName, id, 0, timePosition);
		videoPlaylist.Add(newItem);
		if (fileDurationChecks.Count == 0) {
			fileDurationChecks.Add(GetFileDurationSec(newItem, AdjustVideoPlaylistDuration, false));
			StartCoroutine(fileDurationChecks[0]);
		} else {
			fileDurationChecks.Add(GetFileDurationSec(newItem, AdjustVideoPlaylistDuration, false));
		}
	}

	public void MoveInVideoPlaylist(string direction, int position)	 {
		// Swaps the entry with its neighbour and sets both stored positions to their new indexes;
		// e.g. "up" at 2 moves that item to index 1 with position 1, and the former index-1 item
		// to index 2 with position 2.
		if (direction == "up" && position > 0) {
			PlayListItem tempItem0 = videoPlaylist[position];
			tempItem0.playlistPosition--;
			videoPlaylist[position] = videoPlaylist[position - 1];
			videoPlaylist[position - 1] = tempItem0;
			PlayListItem tempItem1 = videoPlaylist[position];
			tempItem1.playlistPosition++;
			videoPlaylist[position] = tempItem1;
		}
		if (direction == "down" && position < videoPlaylist.Count - 1) {
			PlayListItem tempItem0 = videoPlaylist[position];
			tempItem0.playlistPosition++;
			videoPlaylist[position] = videoPlaylist[position + 1];
			videoPlaylist[position + 1] = tempItem0;
			PlayListItem tempItem1 = videoPlaylist[position];
			tempItem1.playlistPosition--;
			videoPlaylist[position] = tempItem1;
		}
		// The swap changes where the current video starts on the combined timeline, so the music
		// is re-synced.
		CheckTime(videoPanelController.GetMarkCollection().UniqueID, videoPanelController.GetMaxLengthVideoPaneHandler().GetCurrentTime());
	}

	public void MoveInMusicPlaylist(string direction, int position) {
		if (direction == "up" && position > 0) {
			PlayListItem tempItem0 = musicPlaylist[position];
			tempItem0.playlistPosition--;
			musicPlaylist[position] = musicPlaylist[position - 1];
			musicPlaylist[position - 1] = tempItem0;
			PlayListItem tempItem1 = musicPlaylist[position];
			tempItem1.playlistPosition++;
			musicPlaylist[position] = tempItem1;
			// Keep currentPlaylistPosition on the same song: if it was the moved item it follows
			// it, and if it was the neighbour it takes the freed index.
			if (position == currentPlaylistPosition) {
				currentPlaylistPosition--;
			} else if (position - 1 == currentPlaylistPosition) {
				currentPlaylistPosition++;
			}
		}
		if (direction == "down" && position < musicPlaylist.Count - 1) {
			PlayListItem tempItem0 = musicPlaylist[position];
			tempItem0.playlistPosition++;
			musicPlaylist[position] = musicPlaylist[position + 1];
			musicPlaylist[position + 1] = tempItem0;
			PlayListItem tempItem1 = musicPlaylist[position];
			tempItem1.playlistPosition--;
			musicPlaylist[position] = tempItem1;

			if (position == currentPlaylistPosition) {
				currentPlaylistPosition++;
			} else if (position + 1 == currentPlaylistPosition) {
				currentPlaylistPosition--;
			}
		}
		CheckTime(videoPanelController.GetMarkCollection().UniqueID, videoPanelController.GetMaxLengthVideoPaneHandler().GetCurrentTime());
	}

	public void RemoveVideoPlaylistEntry(string fileName) {
		foreach (PlayListItem item in videoPlaylist) {
			if (item.fileName == fileName) {
				AdjustVideoPlaylistDuration(false, item.duration);
				// Leaving the loop right after Remove keeps the foreach enumerator from advancing
				// over a changed list, which would throw; only the first entry with that name is
				// removed.
				videoPlaylist.Remove(item);
				break;
			}
		}
		//recalculate position index for all items in playlist
		for (int i = 0; i < videoPlaylist.Count; i++) {
			PlayListItem item = videoPlaylist[i];
			item.playlistPosition = i;
			videoPlaylist[i] = item;
		}
	}

	public void RemoveMusicPlaylistEntry(int id) {
		foreach (PlayListItem item in musicPlaylist) {
			if (item.id == id) {				
				// Unload the player if it holds this file, matched by path.
				if (playlistHandler.filePath == item.fileName) {
					playlistHandler.Stop();
					playlistHandler.Unload();
				}
				//update the current position in the playlist if the current audio is going to be removed
				if (currentPlaylistPosition == item.playlistPosition) {
					currentAudioIsRemoved = true;
				}

				musicPlaylist.Remove(item);
				//recalculate position index for all items in playlist
				for (int i = 0; i < musicPlaylist.Count; i++) {
					PlayListItem tempItem = musicPlaylist[i];
					tempItem.playlistPosition = i;
					musicPlaylist[i] = tempItem;
				}
				// Runs after re-indexing because it ends in CheckTime, which reads the positions
				// and, with currentAudioIsRemoved set, reloads the player.
				AdjustMusicPlaylistDuration (false, item.duration);
				break;
			}
		}
	}

	/// <summary>
	/// Polls every 0.1 s until the checker reports a non-zero duration or fails to load the file,
	/// so a file that never reports one does not stall the later probes.
	/// </summary>
	System.Collections.IEnumerator GetFileDurationSec(PlayListItem thisItem, System.Action<bool, float> callback, bool isAudio = false) {
		fileDurationChecker.SetVideo(thisItem.fileName);
		float duration = 0;
		while (duration == 0 && fileDurationChecker.mediaPlayer.Control.GetLastError() == ErrorCode.None) {
			duration = fileDurationChecker.GetDuration();
			yield return new WaitForSeconds(0.1f);
		}
		fileDurationChecker.Stop();
		fileDurationChecker.Unload();
		// The struct is a copy and its entry may have moved or gone since it was added, so the
		// duration goes to the entry of the same id where it stands now.
		List<PlayListItem> items = isAudio ? musicPlaylist : videoPlaylist;
		int index = items.FindIndex(item => item.id == thisItem.id);
		if (index >= 0) {
			thisItem = items[index];
			thisItem.duration = duration;
			items[index] = thisItem;
			callback(true, duration);
		}
		// Chain to the next queued probe, so only one uses the shared fileDurationChecker at a
		// time; after the last, the queue is cleared and the index reset for the next batch.
		if (fileDurationChecks.Count - 1 > currentFileIndex) {
			currentFileIndex++;
			StartCoroutine(fileDurationChecks[currentFileIndex]);
		} else {
			currentFileIndex = 0;
			fileDurationChecks.Clear();
		}
	}

	/// <summary>
	/// Called with add true by each finished probe and with false on removal; it updates the slider
	/// range and re-syncs because later files' start times shift.
	/// </summary>
	void AdjustMusicPlaylistDuration(bool add, float durationMs) {
		if (add) {
			musicPlaylistDurationMs += durationMs;
		} else {
			musicPlaylistDurationMs -= durationMs;
		}
		audioSlider.maxValue = musicPlaylistDurationMs;
		CheckTime(videoPanelController.GetMarkCollection().UniqueID, videoPanelController.GetMaxLengthVideoPaneHandler().GetCurrentTime());
	}

	void AdjustVideoPlaylistDuration(bool add, float durationMs) {
		if (add) {
			videoPlaylistDurationMs += durationMs;
		} else {
			videoPlaylistDurationMs -= durationMs;
		}
	}

	/// <summary>
	/// Maps a time within the video with id instanceID onto the music timeline. E.g. videos of 30
	/// and 40 with the second at 5 give a start of 35; music of 20 and 25 sums to 20, then to 45
	/// &gt; 35, so index 1 is picked and seekTimeTarget = 35 - (45 - 25) = 15.
	/// </summary>
	public void CheckTime(int instanceID, float timeMs) {
		if (musicPlaylist.Count > 0) {			
			//find out the start and end position of the required file
			int videoPosition = 0;
			float timeMs_start_video = 0;
			float timeMs_end_video = 0;			

			// An unmatched id leaves videoPosition 0, so the time is counted from the first video.
			foreach (PlayListItem item in videoPlaylist) {
				if (item.id == instanceID) {
					videoPosition = item.playlistPosition;
				}
			}
			for (int i = 0; i < videoPosition; i++) {
				timeMs_start_video += videoPlaylist[i].duration;
			}
			timeMs_start_video += timeMs;
			//find out which files of the videoPanelHandlers playlist have corresponding files in the audio playlist
			bool playlistItemFound = false;
			int playlistItemIndex = 0;
			for (int i = 0; i < musicPlaylist.Count; i++) {
				timeMs_end_video += musicPlaylist[i].duration;
				if (timeMs_end_video > timeMs_start_video) {
					playlistItemIndex = i;
					seekTimeTarget = timeMs_start_video - (timeMs_end_video - musicPlaylist[i].duration);
					playlistItemFound = true;
					break;
				}
			}
			// The time lies past the end of all music: park the last file at its end and stop
			// syncing.
			if (!playlistItemFound) {
				if (currentPlaylistPosition != musicPlaylist.Count - 1) {
					SetHandlerVideo(musicPlaylist[musicPlaylist.Count - 1].fileName, musicPlaylist[musicPlaylist.Count - 1].id, musicPlaylist[musicPlaylist.Count - 1].volume);
					isWaitingToSeek = true;
					// SetHandlerVideo has just set currentPlaylistPosition to the last item, so
					// this targets that file's end once it loads.
					seekTimeTarget = musicPlaylist[currentPlaylistPosition].duration;
				} else {
					playlistHandler.mediaPlayer.Control.SeekFast(musicPlaylist[currentPlaylistPosition].duration - 10); //Seek to just before the end so that the next song isn't started
					AdjustSliderPosition();
				}
				PauseMusic();
				isWithinPlaylistDuration = false;
			} else {
				isWithinPlaylistDuration = true;
				// A different or replaced file has to load first, so its seek is deferred;
				// otherwise the loaded file is seeked at once.
				if (currentPlaylistPosition != playlistItemIndex || currentAudioIsRemoved) {
					isWaitingToSeek = true;
					currentAudioIsRemoved = false;
					SetHandlerVideo(musicPlaylist[playlistItemIndex].fileName, musicPlaylist[playlistItemIndex].id, musicPlaylist[playlistItemIndex].volume);
				} else {
					playlistHandler.mediaPlayer.Control.Seek(seekTimeTarget);
				}
			}
		}
	}

	/// <summary>
	/// Slider value is the durations of all songs before the current one plus the player time; e.g.
	/// songs of 20 and 25 with index 1 at time 3 give 23. Passing false sets it without firing the
	/// slider's change callback.
	/// </summary>
	public void AdjustSliderPosition() {
		float dur = 0;
		for (int i = 0; i < currentPlaylistPosition; i++) {
			dur += musicPlaylist[i].duration;
		}
		dur += playlistHandler.GetCurrentTime();
		audioSlider.Set(dur, false);
	}

	public void AdjustMusicVolume(string filePath, float volume) {
		if (playlistHandler.filePath == filePath) {
			playlistHandler.SetVolume(volume);
		}
		// Every entry with this path gets the volume, so duplicates of one file share it.
		for (int i = 0; i < musicPlaylist.Count; i++) {
			if (musicPlaylist[i].fileName == filePath) {
				PlayListItem tempItem = musicPlaylist[i];
				tempItem.volume = volume;
				musicPlaylist[i] = tempItem;
			}
		}
	}

	[System.Serializable]
	public class OnMusicSetEvent : UnityEvent<string, int, VideoPanel> {
	}
}
