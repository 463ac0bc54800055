/*
 * VideoPanel groups the references that make up one video panel. VideoPanelHandler drives an AVPro
 * MediaPlayer for that panel and tracks the loaded path and a playing flag. An empty filePath
 * means nothing is loaded, and most methods check it before touching the player's Control.
 */
using RenderHeads.Media.AVProVideo;
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class VideoPanel
{
    public VideoPanelHandler videoPanelHandler;
    public VideoScreenTransparency videoScreenTransparency;
    public DisplayUGUI displayUGui;
    public RectTransform maskRect;
}

public class VideoPanelHandler : MonoBehaviour
{
    public MediaPlayer mediaPlayer;
        
    [SerializeField] UnityEvent onFileLoaded;
    [SerializeField] UnityEvent onFileUnloaded;

    public string filePath { get; private set; }
    public bool isPlaying { get; private set; }

    public void SetVideo(string newPath)
    {
        filePath = newPath;
        // The final false stops the video from starting on open, so Play must be called
        // explicitly.
        mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, newPath, false);

        if(onFileLoaded != null) onFileLoaded.Invoke();
    }

    public void SetVolume(float percent){
		if(mediaPlayer != null){
			mediaPlayer.Control.SetVolume(percent); //percent would be a value between 0 and 1, with 1 the video is loud and 0 the video is muted
		}
	}

    //play and stop/pause are slightly different
    //stop resets the video's timer in addition to pausing, pause leaves the timer where it is
    public void Play()
    {
        if (mediaPlayer != null && !string.IsNullOrEmpty(filePath))
        {
            mediaPlayer.Play();
            isPlaying = true;
        }
    }
    
    public void Stop()
    {
        if(mediaPlayer != null)
        {
            mediaPlayer.Stop();
            
            // Seeking to zero is what sets Stop apart from Pause; the seek is skipped when no file
            // is loaded.
            if(!string.IsNullOrEmpty(filePath)) mediaPlayer.Control.Seek(0f);

            isPlaying = false;

        }
    }
    public void Pause()
    {
        if (mediaPlayer != null)
        {
            // This is the same player call as Stop but without the seek, so the current position
            // is kept.
            mediaPlayer.Stop();
            isPlaying = false;
        }
    }

    public void ClearFilePath()
    {
        filePath = null;
    }

    public void Unload()//when everything needs to stop
    {
        Stop();
        // Stop runs first while filePath is still set, so the rewind happens before the video is
        // closed.
        if (!string.IsNullOrEmpty(filePath)) mediaPlayer.Control.CloseVideo();
        filePath = null;
    }

    public float GetDuration()
    {
        if(mediaPlayer != null && !string.IsNullOrEmpty(filePath))
        {
            // Returns milliseconds, as GetCurrentTime does; both return 0 when nothing is loaded.
            return mediaPlayer.Info.GetDurationMs();
        }

        return 0f;
    }

    public float GetCurrentTime()
    {
        if(mediaPlayer != null && !string.IsNullOrEmpty(filePath) && mediaPlayer.Control != null)
        {
            return mediaPlayer.Control.GetCurrentTimeMs();
        }

        return 0f;
    }
}
