/*
 * Controls a media player: loading from a path, byte array or written buffers; playback, time and
 * audio; and how video is oriented, filtered and rendered to cameras. Load, LoadBytes, Seek,
 * WriteBuffer, RenderTo and TryGetSize report success as a bool.
 */
using UnityEngine;

public interface IMediaPlayer
{
    /// <summary>
    /// sampleRate, channels and flags default to zero, so callers may pass only path, offset and
    /// headers.
    /// </summary>
    bool Load(string path, long offset, string httpHeaders, uint sampleRate = 0u, uint channels = 0u, int flags = 0);
    bool LoadBytes(byte[] buffer);
    /// <summary>
    /// position is unsigned, so a negative seek cannot be expressed.
    /// </summary>
    bool Seek(ulong position);
    /// <summary>
    /// offset and length are ulong, wider than the int indexes of a byte array.
    /// </summary>
    bool WriteBuffer(byte[] buffer, ulong offset, ulong length);
    bool IsReady();
    void Stop();
    void SetLooping(bool looping);
    bool IsPlaying();
    bool IsPaused();
    bool IsFinished();
    bool HasAudio();
    bool HasVideo();
    bool IsBuffering();
    bool IsSeeking();
    bool IsLive();
    void Play();
    void Pause();
    void Restart();
    void Unload();
    void SetPlaybackRate(float rate);
    void SetTime(float time);
    void SetBalance(float left, float right, float center);
    float GetPlaybackRate();
    double GetDuration();
    /// <summary>
    /// Each Interval gives a start and a length, not an end time.
    /// </summary>
    Interval[] GetRegions();
    /// <summary>
    /// Returns float while GetDuration returns double.
    /// </summary>
    float GetPosition();
    void SetBrightness(float brightness);
    void SetMuted(bool muted);
    bool IsInitialized();
    void SetVolume(float volume);
    void SetPitch(float pitch);
    float GetPitch();
    float GetBalance();
    int GetWidth();
    void SetWidth(int width);
    int GetHeight();
    void SetHeight(int height);
    float GetFrameRate();
    int GetFrameCount();
    /// <summary>
    /// Size comes back through the ref parameters, the bool reporting whether they were filled.
    /// </summary>
    bool TryGetSize(int index, ref float width, ref float height);
    long GetBitrate();
    /// <summary>
    /// With no arguments this means bilinear filtering, clamped wrapping and anisotropy level 1.
    /// </summary>
    void SetFiltering(FilterMode filterMode = FilterMode.Bilinear, TextureWrapMode wrapMode = TextureWrapMode.Clamp, int anisoLevel = 1);
    void GetSpectrumData(float[] samples, int channel, int mode);
    int GetChannelCount();
    void SetRotation(Quaternion rotation);
    void Recenter();
    void SetFlipped(bool flipped);
    void SetScale(float x, float y);
    void SetOrientation(Quaternion orientation);
    void Refresh();
    bool RenderTo(Camera camera, int eye);
    void SetStereo(bool stereo);
    void SetSourcePath(string path);
    void SetUrl(string url);
    void SetCaptionPath(string path);
    void LoadFromBuffer(byte[] buffer);
}
