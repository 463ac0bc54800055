// Stand-in for AVPro Video's MediaPlayerEvent, ErrorCode and PlayerEventData (a renderer's plug-in: not rebuilt; plain events).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode
    {
        None,
        LoadFailed,
    }

    public class PlayerEventData
    {
    }

    [Serializable]
    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        /// <summary>
        /// Only the events this stub raises are listed; AVPro's EventType has more, such as Stalled
        /// and ResolutionChanged.
        /// </summary>
        public enum EventType
        {
            ReadyToPlay,
            Started,
            FirstFrameReady,
            FinishedPlaying,
            Closing,
            Error,
            MetaDataReady,
        }

        // Playback started (ik) and stopped (@in), for the audio output.
        public enum PlayerEventType
        {
            ik,
            @in,
        }

        readonly List<UnityAction<MediaPlayer, PlayerEventType, PlayerEventData>> subscribers = new List<UnityAction<MediaPlayer, PlayerEventType, PlayerEventData>>();

        public void Subscribe(UnityAction<MediaPlayer, PlayerEventType, PlayerEventData> action)
        {
            subscribers.Add(action);
        }

        public void Unsubscribe(UnityAction<MediaPlayer, PlayerEventType, PlayerEventData> action)
        {
            subscribers.Remove(action);
        }

        internal void InvokePlayerEvent(MediaPlayer player, PlayerEventType type)
        {
            foreach (var action in subscribers.ToArray())
            {
                action(player, type, new PlayerEventData());
            }
        }
    }
}
