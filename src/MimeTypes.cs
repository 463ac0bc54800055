using System.Collections.Generic;

/// <summary>
/// MIME types of the files the program shares, by file extension.
/// </summary>
public static class MimeTypes
{
    static readonly Dictionary<string, string> mimeTypes = new Dictionary<string, string>
    {
        { ".imk", "text/imk" }
    };

    public static string GetMimeType(string extension)
    {
        string mimeType;
        return mimeTypes.TryGetValue(extension.ToLowerInvariant(), out mimeType) ? mimeType : "application/octet-stream";
    }
}
