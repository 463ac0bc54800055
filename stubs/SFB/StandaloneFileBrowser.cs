// Stand-in for the native file dialogs of the standalone file browser plug-in (the operating
// system's own dialogs, not to be had here): each dialog answers as if the user cancelled. Nothing
// in the scene opens them (its file dialogs are the in-app browser).
namespace SFB
{
    /// <summary>
    /// A filter of the file dialog: its label and the extensions it shows.
    /// </summary>
    public class ExtensionFilter
    {
        public ExtensionFilter(string name, string[] extensions)
        {
        }
    }

    /// <summary>
    /// The file dialogs: OpenFilePanel opens files (or a folder), SaveFilePanel asks for a path to save to.
    /// </summary>
    public static class StandaloneFileBrowser
    {
        public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] filters, bool multiselect)
        {
            return new string[0];
        }

        public static string SaveFilePanel(string title, string directory, string defaultName, ExtensionFilter[] filters)
        {
            return "";
        }
    }
}
