// Stand-in for AVPro Video's IMediaControl and IMediaInfo (a renderer's plug-in: not rebuilt; the members the code calls).
namespace RenderHeads.Media.AVProVideo
{
    public interface IMediaControl
    {
        void Pause();
        bool IsPlaying();
        bool IsSeeking();
        void Seek(float timeMs);
        void SeekFast(float timeMs);
        float GetCurrentTimeMs();
        float GetCurrentTime();
        void SetPlaybackRate(float rate);
        float GetPlaybackRate();
        void SetVolume(float volume);
        float GetVolume();
        void CloseVideo();
        ErrorCode GetLastError();
        bool IsMuted();
    }

    public interface IMediaInfo
    {
        float GetDurationMs();
        float GetDuration();
    }
}
