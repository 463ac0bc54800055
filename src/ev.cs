using System.Collections.Generic;

/// <summary>
/// MIME types of the files the program shares, by file extension.
/// </summary>
public static class ev
{
    static readonly Dictionary<string, string> mimeTypes = new Dictionary<string, string>
    {
        { ".imk", "text/imk" },
        { ".mp4", "video/mp4" },
        { ".mov", "video/quicktime" },
        { ".mp3", "audio/mpeg" },
        { ".wav", "audio/wav" },
        { ".png", "image/png" },
        { ".jpg", "image/jpeg" },
        { ".txt", "text/plain" }
    };

    public static string cjs(string extension)
    {
        string mimeType;
        return mimeTypes.TryGetValue(extension.ToLowerInvariant(), out mimeType) ? mimeType : "application/octet-stream";
    }
}
