// Stand-in for the operating system's own file dialogs (not to be had here): each dialog takes its
// answer from Answers, which the host or a test fills; with none queued the user cancelled.
using System.Collections.Generic;

/// <summary>
/// A filter of the file dialog: its label and the extensions it shows.
/// </summary>
public class dj
{
    public string Name;
    public string[] Extensions;

    public dj(string name, string[] extensions)
    {
        Name = name;
        Extensions = extensions;
    }
}

/// <summary>
/// The file dialogs: bye opens files (or a folder), byh asks for a path to save to.
/// </summary>
public static class dk
{
    public static readonly Queue<string[]> Answers = new Queue<string[]>();

    public static string[] bye(string title, string directory, dj[] filters, bool multiselect)
    {
        return Answers.Count > 0 ? Answers.Dequeue() : new string[0];
    }

    public static string byh(string title, string directory, string defaultName, dj[] filters)
    {
        return Answers.Count > 0 ? Answers.Dequeue()[0] : "";
    }
}
