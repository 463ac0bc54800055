// Stand-in for AVPro Video's MediaPlayer (a renderer's plug-in: not rebuilt; reads duration and picture size with TagLibSharp, plays on the engine clock).
using System;
using System.IO;
using System.Net.Http;
using UnityEngine;
using UnityEngine.Networking;

namespace RenderHeads.Media.AVProVideo
{
    public class MediaPlayer : MonoBehaviour, IMediaControl, IMediaInfo
    {
        public enum FileLocation
        {
            AbsolutePathOrURL,
        }

        // The order the events follow once a source is read: first frame before metadata, so the
        // handlers' play-then-pause on FirstFrameReady comes before the resume on MetaDataReady.
        static readonly MediaPlayerEvent.EventType[] readyEvents = {
            MediaPlayerEvent.EventType.ReadyToPlay,
            MediaPlayerEvent.EventType.FirstFrameReady,
            MediaPlayerEvent.EventType.MetaDataReady,
        };

        public string m_VideoPath;
        public bool m_AutoOpen = true;
        public bool m_AutoStart = true;
        public bool m_Loop;

        MediaPlayerEvent events;
        // Playback state: not copied by Instantiate, so a copy opens its own media.
        [NonSerialized] bool loaded, playing, started, finished, seeking;
        [NonSerialized] int readyCount, width, height;
        [NonSerialized] float durationMs, positionMs, volume = 1f, playbackRate = 1f;
        [NonSerialized] ErrorCode pendingError = ErrorCode.None, lastError = ErrorCode.None;

        public IMediaControl Control { get { return this; } }
        public IMediaInfo Info { get { return this; } }

        public MediaPlayerEvent Events
        {
            get
            {
                if (events == null) events = new MediaPlayerEvent();
                return events;
            }
        }

        void Start()
        {
            if (m_AutoOpen && !loaded && pendingError == ErrorCode.None && !string.IsNullOrEmpty(m_VideoPath))
            {
                OpenVideoFromFile(FileLocation.AbsolutePathOrURL, m_VideoPath, m_AutoStart);
            }
        }

        /// <summary>
        /// The location argument is ignored and the path is opened as given, whereas AVPro's other
        /// FileLocation values resolve a path against folders such as StreamingAssets; this enum
        /// keeps only AbsolutePathOrURL.
        /// </summary>
        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            CloseVideo();
            m_VideoPath = path;
            m_AutoStart = autoPlay;
            try
            {
                string file = path;
                // A web URL is first downloaded whole to a temporary file, blocking the caller
                // until it arrives, where AVPro hands the URL to the platform player to stream.
                if (path.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || path.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    file = FetchToTempFile(path);
                }
                using (var media = TagLib.File.Create(file))
                {
                    durationMs = (float)media.Properties.Duration.TotalMilliseconds;
                    width = media.Properties.VideoWidth;
                    height = media.Properties.VideoHeight;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("[AVProVideo] Failed to open " + path + ": " + e.Message);
                pendingError = lastError = ErrorCode.LoadFailed;
                return false;
            }
            loaded = true;
            readyCount = 0;
            if (autoPlay) SetPlaying(true);
            return true;
        }

        static string FetchToTempFile(string url)
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + Path.GetExtension(new Uri(url).AbsolutePath));
            using (var client = new HttpClient())
            {
                File.WriteAllBytes(file, client.GetByteArrayAsync(HostMapping.Map(url)).GetAwaiter().GetResult());
            }
            return file;
        }

        void Update()
        {
            // A seek is taken up on the next frame.
            seeking = false;
            if (pendingError != ErrorCode.None)
            {
                ErrorCode code = pendingError;
                pendingError = ErrorCode.None;
                Events.Invoke(this, MediaPlayerEvent.EventType.Error, code);
                return;
            }
            if (!loaded) return;
            if (readyCount < readyEvents.Length)
            {
                Events.Invoke(this, readyEvents[readyCount++], ErrorCode.None);
                return;
            }
            if (!playing) return;
            if (!started)
            {
                started = true;
                Events.Invoke(this, MediaPlayerEvent.EventType.Started, ErrorCode.None);
                if (!playing) return;
            }
            positionMs = Mathf.Max(0f, positionMs + Time.deltaTime * 1000f * playbackRate);
            if (positionMs >= durationMs)
            {
                if (m_Loop)
                {
                    positionMs = 0f;
                }
                else
                {
                    positionMs = durationMs;
                    finished = true;
                    SetPlaying(false);
                    Events.Invoke(this, MediaPlayerEvent.EventType.FinishedPlaying, ErrorCode.None);
                }
            }
        }

        void SetPlaying(bool value)
        {
            if (playing == value) return;
            playing = value;
            Events.InvokePlayerEvent(this, value ? MediaPlayerEvent.PlayerEventType.ik : MediaPlayerEvent.PlayerEventType.@in);
        }

        public void Play()
        {
            if (!loaded) return;
            if (finished)
            {
                finished = false;
                positionMs = 0f;
            }
            SetPlaying(true);
        }

        public void Pause()
        {
            SetPlaying(false);
        }

        public void Stop()
        {
            SetPlaying(false);
        }

        public void CloseVideo()
        {
            if (loaded)
            {
                Events.Invoke(this, MediaPlayerEvent.EventType.Closing, ErrorCode.None);
            }
            SetPlaying(false);
            loaded = false;
            started = false;
            finished = false;
            pendingError = lastError = ErrorCode.None;
            durationMs = 0f;
            width = 0;
            height = 0;
            positionMs = 0f;
            m_VideoPath = null;
        }

        public void CloseMedia()
        {
            CloseVideo();
        }

        // A blank frame of the picture size; the position moves to the frame's time.
        public Texture2D ExtractFrame(Texture2D target, double timeSeconds = -1.0, bool accurateSeek = true, int timeoutMs = 1000, int timeThresholdMs = 100)
        {
            // accurateSeek, timeoutMs and timeThresholdMs are ignored here, whereas AVPro uses
            // them to seek and to wait for the decoded frame.
            if (timeSeconds >= 0.0) Seek((float)(timeSeconds * 1000.0));
            return target != null ? target : new Texture2D(width, height);
        }

        public bool IsPlaying() { return playing; }
        public bool IsSeeking() { return seeking; }
        public ErrorCode GetLastError() { return lastError; }

        public void Seek(float timeMs)
        {
            positionMs = Mathf.Clamp(timeMs, 0f, durationMs);
            seeking = true;
            if (positionMs < durationMs) finished = false;
        }

        public void SeekFast(float timeMs) { Seek(timeMs); }
        public float GetCurrentTimeMs() { return positionMs; }
        public float GetCurrentTime() { return positionMs; }
        public void SetPlaybackRate(float rate) { playbackRate = rate; }
        public float GetPlaybackRate() { return playbackRate; }
        /// <summary>
        /// The value is only stored, since no sound plays in this stub, unlike AVPro, where volume
        /// sets the level of the audio being played.
        /// </summary>
        public void SetVolume(float value) { volume = value; }
        public float GetVolume() { return volume; }
        public bool IsMuted() { return false; } // nothing mutes the player

        // Known once the ready events start, as a player reports it; 0 straight after opening.
        public float GetDurationMs() { return readyCount > 0 ? durationMs : 0f; }
        public float GetDuration() { return GetDurationMs(); }
    }
}
