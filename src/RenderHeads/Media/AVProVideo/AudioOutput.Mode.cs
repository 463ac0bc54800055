namespace RenderHeads.Media.AVProVideo {
    public partial class AudioOutput {
        public enum a { hd }

        a _audioOutputMode;
    }
}
