using System;

/// <summary>
/// A save/load dialog: the in-app browser (FileBrowserSave) or the system's own (NativeFileBrowserSave).
/// </summary>
public abstract class FileDialog
{
    public abstract void ShowLoad(
        string windowTitle,
        string SavePath,
        string DefaultName,
        string[] FileFiletypes,
        bool DirectorySelect,
        Action<string[]> onComplete);

    public abstract void ShowSave(
        string windowTitle,
        string SavePath,
        string DefaultName,
        string[] FileFiletypes,
        Action<string> onComplete);
}
