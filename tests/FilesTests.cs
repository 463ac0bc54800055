// Files: saving and loading .imk documents, the autosave, missing media and the unsaved prompt.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class FilesTests
{
    /// <summary>
    /// The autosave file: the tests expect it while edits are unsaved, and expect it gone after a
    /// successful save or a Don't Save quit.
    /// </summary>
    static string Temp => Path.Combine(Application.persistentDataPath, "temp.imk");

    /// <summary>
    /// Drives the save dialog with a full path under Harness.Data. The name may lack the extension:
    /// "talk" is saved as talk.imk.
    /// </summary>
    static void Save(string name) =>
        Harness.Run("click File Button", "click Save File Button", "type File Name Input " + Path.Combine(Harness.Data, name), "click Submit Button", "wait 0.1");

    // The dialogs' texts in turn (logged errors, such as a missing ~/Videos, may come first), each closed with its OK.
    internal static string Messages()
    {
        // Checks at most three dialogs, so a panel that stays active cannot loop forever. The
        // empty string comes back when no dialog is showing.
        string seen = "";
        // Each pass first reads the panel to see that it is active, then reads its text and clicks
        // Cancel Button to close it.
        for (int i = 0; i < 3 && Harness.Run("show Message Text").Contains(": active"); i++)
            seen += Harness.Run("show Message Text", "click Cancel Button") + "\n";
        return seen;
    }

    /// <summary>
    /// Skips typing by calling FileBrowser.Submit with the path, then waits two seconds for the
    /// document to load.
    /// </summary>
    static void Open(string path) => Harness.Run("click File Button", "click Open File Button", "call FileBrowser.Submit " + path, "wait 2");

    [Fact]
    public void SavedFileLoadsBackPlaylistMarksMusicAndVolumes()
    {
        MarksTests.StartWith(("a.wav", 20), ("b.wav", 10));
        // The seek slider is in milliseconds. 4000 and 6000 become the mark's Start 00:04.00 and
        // End 00:06.00, checked after reloading, and the 2x dropdown becomes RepeatCount 2.
        Harness.Run("set Seek Slider 4000", "click Loop Mark Button", "set Seek Slider 6000", "set Loop Count Dropdown 2x", "click Mark Apply Button");
        // Applying a mark autosaves, so Temp already holds the change before any explicit save.
        Assert.Contains("\"RepeatCount\": 2", File.ReadAllText(Temp));
        // The right click on the first entry gives access to its volume slider; 0.3 must come back
        // after the reload.
        Harness.Run("rightclick Video Playlist item(Clone)", "set Video Playlist item(Clone)/Volume Slider 0.3");
        Harness.Run("click Add Music Button", "call FileBrowser.Submit " + Harness.Wav("m.wav", 10), "wait 0.5");
        Save("talk");
        Assert.Contains("File saved to: " + Path.Combine(Harness.Data, "talk.imk"), Messages());
        // A successful save removes the autosave.
        Assert.False(File.Exists(Temp));

        Harness.Run("click File Button", "click New File Button", "wait 1");
        // New File empties the playlist, so the lookup finds no object.
        Assert.Contains("no object", Harness.Run("show Video Playlist item(Clone)"));
        Open(Path.Combine(Harness.Data, "talk.imk"));
        Assert.Contains("label=\"a\"", Harness.Run("show Video Playlist item(Clone)"));
        // "#2" names the second item that carries that name.
        Assert.Contains("label=\"b\"", Harness.Run("show Video Playlist item(Clone)#2"));
        Assert.Contains("value=0.3", Harness.Run("show Video Playlist item(Clone)/Volume Slider"));
        Assert.Contains("Start: 00:04.00\\nEnd: 00:06.00\\nLooping: 2x", Harness.Run("show Mark Info Button(Clone)"));
        Assert.Contains("m.wav", Harness.Run("show Music Info Button(Clone)"));
        // With nothing changed since the open, quit leaves Video Screen 1 with no media.
        Assert.Contains("media=\"\"", Harness.Run("quit", "show Video Screen 1"));
    }

    // Removing the playing later entry in the reset starts a delayed load of an earlier one, which must not take the screen.
    [Fact]
    public void OpeningAFileWhileALaterEntryPlaysBringsBackItsMarks()
    {
        MarksTests.StartWith(("a.wav", 20), ("b.wav", 10), ("clip.wav", 10));
        // A jump mark from 2000 to 8000 ms on the first entry, a.wav.
        Harness.Run("set Seek Slider 2000", "click Jump Mark Button", "set Seek Slider 8000", "click Mark Apply Button");
        Save("talk");
        // Closes the save confirmation before the playlist is touched.
        Messages();
        Harness.Run("click Video Playlist item(Clone)#3", "wait 0.5");
        Open(Path.Combine(Harness.Data, "talk.imk"));
        Assert.Contains("Start: 00:02.00\\nEnd: 00:08.00", Harness.Run("show Mark Info Button(Clone)"));
        // Seeking to 1000 ms and playing 1.5 s crosses the mark's start at 2000 ms, so playback
        // jumps to 8000 and the time reads 8 thousand-odd ms on a.wav. This shows that the
        // reloaded marks are in force and that the screen stayed on a.wav.
        Harness.Run("set Seek Slider 1000", "click Play Pause Toggle", "wait 1.5");
        Assert.Matches(@"a\.wav"" time=8\d{3} ", Harness.Run("show Video Screen 1"));
    }

    [Fact]
    public void SaveAddsTheExtensionOnlyWhenMissing()
    {
        MarksTests.StartWith(("a.wav", 20));
        Save("talk.IMK");
        // The pattern talk.IMK* would also match talk.IMK.imk, so finding a single file shows that
        // the upper-case extension was recognised and no second one was added.
        Assert.Equal(new[] { "talk.IMK" }, Directory.GetFiles(Harness.Data, "talk.IMK*").Select(Path.GetFileName));
    }

    // The replacement takes the playlist id the player gives it, so its marks stay with it.
    [Fact]
    public void MissingMediaAsksForAReplacementThatKeepsTheMarks()
    {
        MarksTests.StartWith(("a.wav", 20), ("c.wav", 10));
        string gone = Path.Combine(Harness.Data, "c.wav");
        // The speed mark goes on the second entry, c.wav, which is deleted once the file is saved.
        Harness.Run("click Video Playlist item(Clone)#2", "wait 0.5", "set Seek Slider 2000", "click Speed Mark Button", "click Mark Apply Button");
        Save("talk");
        File.Delete(gone);
        // Clears the save confirmation, so the next Messages call sees only the open's dialogs.
        Messages();
        Open(Path.Combine(Harness.Data, "talk.imk"));
        Assert.Contains("'" + gone + "' file could not be found", Messages());
        // Answers the replacement browser with a new d.wav.
        Harness.Run("wait 0.1", "call FileBrowser.Submit " + Harness.Wav("d.wav", 10), "wait 2");
        Harness.Run("click Video Playlist item(Clone)#2", "wait 0.5");
        Assert.Contains("d.wav", Harness.Run("show Video Screen 1"));
        // The entry keeps its old label c while it plays d.wav, and its speed mark stays with it.
        Assert.Contains("label=\"c\"", Harness.Run("show Video Playlist item(Clone)#2"));
        Assert.Contains("1x speed", Harness.Run("show Mark Info Button(Clone)"));
    }

    // A save that cannot be written keeps the work unsaved and its autosave.
    [Fact]
    public void AFailedSaveKeepsTheAutosave()
    {
        MarksTests.StartWith(("a.wav", 20));
        Harness.Run("set Seek Slider 2000", "click Speed Mark Button", "click Mark Apply Button");
        Save(Path.Combine("a.wav", "talk"));   // a.wav is a file, not a folder
        // None of the dialogs that appear confirms a save.
        Assert.DoesNotContain("File saved to", Messages());
        Assert.True(File.Exists(Temp));
        // Quitting while the work is still unsaved brings up the unsaved panel instead of
        // quitting.
        Assert.Contains("ShowUnsavedPanel=True", Harness.Run("quit", "show Editor UI"));
    }

    [Fact]
    public void MissingMediaCancelledStartsANewPresentation()
    {
        MarksTests.StartWith(("c.wav", 10));
        string gone = Path.Combine(Harness.Data, "c.wav");
        Save("talk");
        File.Delete(gone);
        Messages();
        Open(Path.Combine(Harness.Data, "talk.imk"));
        Messages();
        // Cancelling the replacement browser asks again. No then leads to an empty new
        // presentation with the browser closed.
        Harness.Run("wait 0.1", "click Cancel File Button", "wait 0.1");
        Assert.Contains("A video must be selected", Harness.Run("show Message Text"));
        Harness.Run("click No Button", "wait 1");
        Assert.Contains("no object", Harness.Run("show Video Playlist item(Clone)"));
        Assert.Contains("File Browser: inactive", Harness.Run("show File Browser"));
    }

    [Fact]
    public void AFileWithNoCollectionsIsRejectedAndTheOpenWorkStays()
    {
        MarksTests.StartWith(("a.wav", 20));
        string empty = Path.Combine(Harness.Data, "empty.imk");
        // A document that parses but has no mark collections: the open must fail and leave a.wav
        // in place.
        File.WriteAllText(empty, "{\"markCollections\":[],\"MusicList\":[]}");
        Open(empty);
        Assert.Contains("no mark collections", Messages());
        Assert.Contains("label=\"a\"", Harness.Run("show Video Playlist item(Clone)"));
    }

    [Fact]
    public void UnsavedPromptCancelKeepsTheWorkAndDontSaveQuits()
    {
        MarksTests.StartWith(("a.wav", 20));
        // The applied mark makes the work unsaved, so New File shows the prompt.
        Harness.Run("set Seek Slider 2000", "click Speed Mark Button", "click Mark Apply Button", "click File Button", "click New File Button");
        Assert.Contains("ShowUnsavedPanel=True", Harness.Run("show Editor UI"));
        Harness.Run("click Cancel Unsaved Button");
        Assert.Contains("ShowUnsavedPanel=False", Harness.Run("show Editor UI"));
        Assert.Contains("1x speed", Harness.Run("show Mark Info Button(Clone)"));
        // The quit is held back, and the prompt comes up again.
        Assert.Contains("kept running", Harness.Run("quit"));
        Assert.Contains("ShowUnsavedPanel=True", Harness.Run("show Editor UI"));
        // Save, then the save browser closed without a name: nothing is lost and the program keeps running.
        Harness.Run("click Save Unsaved Button", "click Cancel File Button", "wait 2.5");
        Assert.False(EngineLoop.QuitRequested);
        Assert.True(File.Exists(Temp));
        // A second quit still shows the prompt, since the work is still unsaved.
        Assert.Contains("ShowUnsavedPanel=True", Harness.Run("quit", "show Editor UI"));
        // Don't Save both requests the quit and deletes the autosave, discarding the work.
        Harness.Run("click Don't Save Button");
        Assert.True(EngineLoop.QuitRequested);
        Assert.False(File.Exists(Temp));
        Assert.Contains("media=\"\"", Harness.Run("show Video Screen 1"));
    }

    [Fact]
    public void UnsavedPromptSaveWritesTheFileThenStartsNew()
    {
        MarksTests.StartWith(("a.wav", 20));
        Harness.Run("set Seek Slider 2000", "click Speed Mark Button", "click Mark Apply Button", "click File Button", "click New File Button");
        // Save from the prompt uses the same browser. The name "kept" gets .imk added, and three
        // seconds cover the save and the new start that follows.
        Harness.Run("click Save Unsaved Button", "type File Name Input " + Path.Combine(Harness.Data, "kept"), "click Submit Button", "wait 3");
        // The mark set at 2000 ms on the slider is written as Time 2.0, in seconds.
        Assert.Contains("\"Time\": 2.0", File.ReadAllText(Path.Combine(Harness.Data, "kept.imk")));
        Assert.Contains("no object", Harness.Run("show Video Playlist item(Clone)"));
    }
}
