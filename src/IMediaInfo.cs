/*
 * Read-only queries about loaded media: picture size, frame rate and viewport, progress and
 * buffering, chapters and audio tracks, codec, container, samples and file size.
 */
using UnityEngine;

public interface IMediaInfo
{
    float GetFps();
    int GetPixelWidth();
    int GetPixelHeight();
    /// <summary>
    /// Rect is UnityEngine's type, the reason for the namespace import.
    /// </summary>
    Rect GetViewport();
    float GetProgress();
    float GetBuffered();
    bool IsSeekable();
    bool HasChapters();
    int GetChapterCount();
    string GetChapterName(int index);
    string GetCodec();
    int GetTrackCount();
    int GetCurrentTrack();
    string GetTrackName(int index);
    string GetLanguage();
    int GetSampleRate();
    string GetContainer();
    bool IsHardwareDecoded();
    bool IsStereo();
    float[] GetSamples();
    long GetFileSize();
}
