using RenderHeads.Media.AVProVideo;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class VideoInfoListItem : MonoBehaviour
{
    public MediaPlayer mediaPlayer;
    public RawImage thumbnail;

    public Button button;
    public Text fileNameText;
    public Slider slider;

    public GameObject controlPanel;

    public GameObject playingBackground;
    public GameObject pausedBackground;

    public Color activeColour;
    public Color inactiveColour;
    public Color selectedHighlighColor;
    public GameObject FullVolumeIcon;
    public GameObject HalfVolumeIcon;
    public GameObject MuteIcon;
    public GameObject waveformGenerationIcon;
    [HideInInspector] public Texture2D waveformImage;
    private Texture2D extractedFrame;

    /// <summary>
    /// handles all application logic for audio
    /// </summary>
    public void MediaPlayEventHandler(MediaPlayer mediaPlayer, MediaPlayerEvent.EventType et, ErrorCode errorCode)
    {
        switch (et)
        {
            case MediaPlayerEvent.EventType.Started:
                // Play then Pause holds the player on the first frame, so the list item shows a
                // still image.
                mediaPlayer.Play();
                mediaPlayer.Pause();

                //check the extensions to see if it's audio
                bool isAudio = false;
                for (int i=0; i<VideoInfoButtonController.audioFileExtensions.Length; i++)
                {
                    if (mediaPlayer.m_VideoPath.ToLowerInvariant().EndsWith(VideoInfoButtonController.audioFileExtensions[i])) 
                    { 
                        isAudio = true;
                    }
                }

                //if it is audio then show the waveform as its thumbnail
                if (isAudio) 
                { 
                    // Audio items show the shared waveform texture in place of a video frame.
                    thumbnail.texture = waveformImage;
                }

                break;
            case MediaPlayerEvent.EventType.FirstFrameReady:
                StartCoroutine(GenerateThumbnail());
                break;
        }
    }

    IEnumerator GenerateThumbnail()
    {
        // Waits 0.75 s after the first frame before grabbing a frame, to let the player settle.
        yield return new WaitForSeconds(0.75f);
        // Duration is in ms, so /1000 gives seconds and /2 the midpoint: 60000 ms gives 30 s.
        // Extraction allows a timeout of 1000 ms, into the frame extracted before if there is one.
        thumbnail.texture = extractedFrame = mediaPlayer.ExtractFrame(extractedFrame, (mediaPlayer.Info.GetDuration() / 1000) / 2, false, 1000, 100);
        // Returns to the start and pauses after extraction, so the item is ready to play from
        // zero.
        mediaPlayer.Control.Seek(0f);
        mediaPlayer.Control.Pause();
    }

    void OnDestroy()
    {
        // The extracted frame is this item's own texture.
        Destroy(extractedFrame);
    }
}
