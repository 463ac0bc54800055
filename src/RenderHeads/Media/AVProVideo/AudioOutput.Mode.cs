/*
 * Gives AudioOutput a mode enum, whose only value is Multiple, and a field holding it.
 */
namespace RenderHeads.Media.AVProVideo {
    public partial class AudioOutput {
        public enum AudioOutputMode { Multiple }

        AudioOutputMode _audioOutputMode;
    }
}
