/*
 * Unity component that mirrors a MediaPlayer's audio through the AudioSource on the same
 * GameObject. SetMediaPlayer subscribes it to the player's events; one event copies volume, mute
 * and playback rate onto the source and starts it, and another stops it. Update keeps those
 * properties in sync while the player is playing. Unity's audio filter callback then has
 * AudioFilterHub fill the buffer using the channel mask and output mode. Awake caches the
 * AudioSource before Start subscribes, and OnDestroy unsubscribes.
 */
using UnityEngine;

namespace RenderHeads.Media.AVProVideo {
    [RequireComponent(typeof(AudioSource)), AddComponentMenu("AVPro Video/Audio Output", 400), HelpURL("https://avpro-video.example/product/avpro-video/")]
    public partial class AudioOutput : MonoBehaviour {
        [SerializeField] MediaPlayer _mediaPlayer;
        AudioSource _audioSource;
        [HideInInspector] public int _channelMask;

        public AudioOutput() {
            _audioOutputMode = AudioOutputMode.Multiple;
            // -1 has every bit set in the mask.
            _channelMask = -1;
        }

        void Awake() {
            _audioSource = GetComponent<AudioSource>();
        }

        void Start() {
            SetMediaPlayer(_mediaPlayer);
        }

        void OnDestroy() {
            SetMediaPlayer(null);
        }

        void Update() {
            // Syncs volume, mute and pitch every frame, but only while the player is playing.
            if (_mediaPlayer != null && _mediaPlayer.Control != null && _mediaPlayer.Control.IsPlaying()) {
                SetAudioSourceProperties(_mediaPlayer, _audioSource);
            }
        }

        public void SetMediaPlayer(MediaPlayer mediaPlayer) {
            if (_mediaPlayer != null) {
                // Unsubscribes from the old player first, so its events no longer reach this
                // component; passing null only detaches.
                _mediaPlayer.Events.Unsubscribe(OnMediaPlayerEvent);
                _mediaPlayer = null;
            }
            _mediaPlayer = mediaPlayer;
            if (_mediaPlayer != null) {
                _mediaPlayer.Events.Subscribe(OnMediaPlayerEvent);
            }
        }

        void OnMediaPlayerEvent(MediaPlayer mediaPlayer, MediaPlayerEvent.PlayerEventType et, PlayerEventData eventData) {
            // On ik, the properties are copied before Play so the source starts at the player's
            // volume, mute state and rate; on in, it stops. All other events are ignored. The
            // field _mediaPlayer is used, not the parameter.
            if (et != MediaPlayerEvent.PlayerEventType.ik) {
                if (et == MediaPlayerEvent.PlayerEventType.@in) {
                    _audioSource.Stop();
                    return;
                }
            }
            else {
                SetAudioSourceProperties(_mediaPlayer, _audioSource);
                _audioSource.Play();
            }
        }

        static void SetAudioSourceProperties(MediaPlayer mediaPlayer, AudioSource audioSource) {
            // Does nothing when there is no player or no Control yet. The playback rate becomes
            // pitch, so a rate of 2 gives pitch 2.
            if (mediaPlayer != null && mediaPlayer.Control != null) {
                float volume = mediaPlayer.Control.GetVolume();
                bool mute = mediaPlayer.Control.IsMuted();
                float pitch = mediaPlayer.Control.GetPlaybackRate();
                audioSource.volume = volume;
                audioSource.mute = mute;
                audioSource.pitch = pitch;
            }
        }

        void OnAudioFilterRead(float[] buffer, int channels) {
            // Unity calls this on the audio thread with an interleaved buffer, and the hub writes
            // the player's samples into that buffer.
            AudioFilterHub.Instance.RequestAudio(this, _mediaPlayer, buffer, _channelMask, channels, _audioOutputMode);
        }
    }
}
