using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;

public class DemoVideoHandler : MonoBehaviour
{
    /// <summary>
    /// The leading slash is needed because the name is appended directly to
    /// Application.streamingAssetsPath.
    /// </summary>
    private const string demoVideoName = "/VideoHOP Demo Video Compressed.mp4";

    [SerializeField] private FullScreenHandler_MM fullscreenHandler;
    [SerializeField] private MediaPlayer mediaPlayer;
    [SerializeField] private VideoPanelController vpc;
    [SerializeField] private EditorUIControl editorUIControl;
    [SerializeField] private Toggle playPauseToggle;
    [SerializeField] private Button exitTutorialButton;
    [SerializeField] private IntellimarkController intellimarkController;
    [SerializeField] private VideoInfoButtonController videoInfoButtonController;

    public void LoadDemoVideo()
    {
        //Closes menus and pauses other videos
        editorUIControl.ResetAllMenuStates();
        // The toggle is switched off before the video is swapped.
        playPauseToggle.isOn = false;

        //Sets video to be the demo video
        vpc.SetVideo(Application.streamingAssetsPath + demoVideoName);
        // When the playlist holds more than one entry, the demo entry (the id SetVideo just handed
        // out) is loaded, so currentPUI points at it. CloseDemoVideo relies on this to find its
        // button later.
        if (vpc.GetPlaylistItemCount() > 1) vpc.ChangePlaylistVideo(Application.streamingAssetsPath + demoVideoName, vpc.playlistUniqueId - 1);
        
        //Needed to hide offscreen video
        mediaPlayer.Events.RemoveAllListeners();
        mediaPlayer.Events.AddListener(OnCloseEvent);
        fullscreenHandler.ToggleFullscreen();

        exitTutorialButton.gameObject.SetActive(true);
    }

    private void OnCloseEvent(MediaPlayer mp, MediaPlayerEvent.EventType eventType, ErrorCode code)
    {
        switch (eventType)
        {
            case MediaPlayerEvent.EventType.ReadyToPlay:
                // The player is left paused once it is ready. The toggle is switched on only at
                // FirstFrameReady.
                mp.Play();
                mp.Pause();
                break;
            case MediaPlayerEvent.EventType.FirstFrameReady:
                vpc.SetSeekBarSize();
                videoInfoButtonController.SetCurrentlyPlayingButton(mp.m_VideoPath, vpc.currentPUI, vpc.videoPanels[0]);
                vpc.VideoReady = true;
                playPauseToggle.isOn = true;
                break;
            case MediaPlayerEvent.EventType.FinishedPlaying:
                playPauseToggle.isOn = false;
                vpc.VideoReady = false;
                break;
        }
    }

    public void CloseDemoVideo()
    {
        fullscreenHandler.ToggleFullscreen();
        // The playlist case must match the branch taken in LoadDemoVideo, which also checks for
        // more than one entry.
        if (vpc.GetPlaylistItemCount() > 1)//playlist
        {
            mediaPlayer.Events.RemoveAllListeners();
            vpc.DefineMediaPlayerEvents();
            playPauseToggle.isOn = false;
            exitTutorialButton.gameObject.SetActive(false);

            //if a demo video exists restore display info,
            var demoVideoPath = Application.streamingAssetsPath + demoVideoName;
            // The button is looked up by the demo path within the current playlist id, which
            // LoadDemoVideo set.
            VideoInfoButton vButtonOfDemoVid = videoInfoButtonController.GetVideoInfoButtonFromPath(demoVideoPath, vpc.currentPUI);
            videoInfoButtonController.RemoveVideoInfoButton(vButtonOfDemoVid);
        }
        else//single video
        {
            // Unsaved is cleared before HandleNewPresentation runs, so that call sees no unsaved
            // changes.
            intellimarkController.Unsaved = false;
            intellimarkController.HandleNewPresentation();
        }
    }

}
