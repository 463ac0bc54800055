using System.IO;
using UnityEngine;

/// <summary>
/// The files the program saves between runs.
/// </summary>
public static class ShareManager
{
    public enum SaveType
    {
        // The playlist and its marks, autosaved as temp.imk.
        PlaylistSave
    }

    public static bool DoesFileExist(SaveType type)
    {
        return File.Exists(Path.Combine(Application.persistentDataPath, "temp.imk"));
    }
}
