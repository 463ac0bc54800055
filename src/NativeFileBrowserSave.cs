/*
 * Both methods throw on a null onComplete before any panel opens. Otherwise they call the native
 * panel and pass its result straight to onComplete, so the callback runs before the method
 * returns.
 */
using System;
using SFB;

/// <summary>
/// Save/load through StandaloneFileBrowser's dialog calls, with one ExtensionFilter built from DefaultName and the
/// filetypes.
/// </summary>
public class NativeFileBrowserSave : FileDialog
{
    public override void ShowLoad(
        string windowTitle,
        string SavePath,
        string DefaultName,
        string[] FileFiletypes,
        bool DirectorySelect,
        Action<string[]> onComplete)
    {
        if (onComplete == null)
        {
            throw new ArgumentNullException("onComplete cannot be null!");
        }

        // DefaultName serves only as the display name of the single filter that covers all given
        // types.
        ExtensionFilter[] dialogFilters = new ExtensionFilter[] { new ExtensionFilter(DefaultName, FileFiletypes) };

        string[] r = StandaloneFileBrowser.OpenFilePanel(windowTitle, SavePath, dialogFilters, DirectorySelect);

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

        ExtensionFilter[] dialogFilters = new ExtensionFilter[] { new ExtensionFilter(DefaultName, FileFiletypes) };

        // The save panel gets an empty default file name, so the user always types one.
        string r = StandaloneFileBrowser.SaveFilePanel(windowTitle, SavePath, "", dialogFilters);

        onComplete(r);
    }
}
