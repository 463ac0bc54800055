// Stand-in for the operating system's own file dialogs (not to be had here): each dialog answers
// as if the user cancelled. Nothing in the scene opens them (its file dialogs are the in-app browser).

/// <summary>
/// A filter of the file dialog: its label and the extensions it shows.
/// </summary>
public class dj
{
    public dj(string name, string[] extensions)
    {
    }
}

/// <summary>
/// The file dialogs: bye opens files (or a folder), byh asks for a path to save to.
/// </summary>
public static class dk
{
    public static string[] bye(string title, string directory, dj[] filters, bool multiselect)
    {
        return new string[0];
    }

    public static string byh(string title, string directory, string defaultName, dj[] filters)
    {
        return "";
    }
}
