using System;

/// <summary>
/// Save/load through dk's dialog calls, with one dj filter built from DefaultName and the
/// filetypes.
/// </summary>
public class NativeFileBrowserSave : dc
{
    public override void ShowLoad(
        string windowTitle,
        string SavePath,
        string DefaultName,
        string[] FileFiletypes,
        bool DirectorySelect,
        Action<string[]> onComplete)
    {
        // The callback is invoked synchronously with the result, so it must be present before the
        // dialog opens.
        if (onComplete == null)
        {
            throw new ArgumentNullException("onComplete cannot be null!");
        }

        dj[] dialogFilters = new dj[] { new dj(DefaultName, FileFiletypes) };

        string[] r = dk.bye(windowTitle, SavePath, dialogFilters, DirectorySelect);

        onComplete(r);
    }

    public override void ShowSave(
        string windowTitle,
        string SavePath,
        string DefaultName,
        string[] FileFiletypes,
        Action<string> onComplete)
    {
        if (onComplete == null)
        {
            throw new ArgumentNullException("onComplete cannot be null!");
        }

        dj[] dialogFilters = new dj[] { new dj(DefaultName, FileFiletypes) };

        // An empty string is passed in the third argument, so DefaultName is used only as the
        // filter label.
        string r = dk.byh(windowTitle, SavePath, "", dialogFilters);

        onComplete(r);
    }
}
