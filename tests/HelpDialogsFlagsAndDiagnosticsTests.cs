// Help links and the demo video, the dialogs' queue and logged errors,
// the command line flags, and the diagnostics.
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class HelpDialogsFlagsAndDiagnosticsTests
{
    /// <summary>
    /// Reads the whole output log in Application.dataPath; tests search it for start-up diagnostics
    /// and handler lines.
    /// </summary>
    static string Log() => File.ReadAllText(Path.Combine(Application.dataPath, "output_log.txt"));

    [Theory]
    [InlineData(0, "media=\"\"")]      // a single video: closing starts a new presentation
    [InlineData(2, "b.wav\"")]         // a playlist: closing goes back to the previous entry
    public void HelpOpensTheLinksAndPlaysTheDemoVideoFullscreen(int videos, string afterClose)
    {
        Harness.Start();
        // Each of the three link buttons opens one URL, checked in click order: Tutorial,
        // Feedback, Website.
        Harness.Run("click Yes Button", "click Help Button", "click Tutorial Button", "click Feedback Button", "click Website Button");
        Assert.Equal(new[] { "http://www.studio.example/videohop", "https://www.vendor.example/#contact", "https://www.vendor.example/videohop.html" },
            Application.OpenedURLs);
        // Loads a.wav, then b.wav. With two videos the last one loaded is b.wav, the entry that
        // closing the demo goes back to.
        for (int i = 0; i < videos; i++)
            Harness.Run("type Local Address Input " + Harness.Wav(i == 0 ? "a.wav" : "b.wav", 3), "click Apply Button", "wait 0.3");

        Harness.Run("click Demo Video Button", "wait 1");
        string screen = Harness.Run("show Video Screen 1");
        // The demo plays from StreamingAssets whatever was loaded before.
        Assert.Contains("StreamingAssets/VideoHOP Demo Video Compressed.mp4\"", screen);
        Assert.Contains("playing=True", screen);
        Assert.Contains("Fullscreen Container: active", Harness.Run("show Fullscreen Container"));
        Assert.Contains("Exit Tutorial Button: active", Harness.Run("show Exit Tutorial Button"));

        Harness.Run("click Exit Tutorial Button", "wait 0.5");
        Assert.Contains(afterClose, Harness.Run("show Video Screen 1"));
        Assert.Contains("Exit Tutorial Button: inactive", Harness.Run("show Exit Tutorial Button"));
        // The demo is not added to the playlist: a third item, if there is one, is not labelled
        // demo.
        Assert.DoesNotContain("demo", Harness.Run("show Video Playlist item(Clone)#3/Label"), System.StringComparison.OrdinalIgnoreCase);
    }

    [Fact]
    public void QueueTestShowsItsTenDialogsInTurn()
    {
        Harness.Start();
        // RunTests asks for ten dialogs at once, and they must show one at a time.
        Harness.Run("click Yes Button", "call ModalPanelQueueTest.RunTests");
        Assert.Contains("\"Test 1\"", Harness.Run("show Message Text"));
        // Test 1 offers no button. After 3 s it has faded to alpha 0, and 1.2 s later the panel is
        // back at alpha 1 with the next dialog.
        Assert.Contains("Cancel Button: inactive", Harness.Run("show Cancel Button"));
        Harness.Run("wait 3");
        Assert.Contains("alpha=0", Harness.Run("show Modal Panel"));    // faded before it closes itself
        Harness.Run("wait 1.2");
        Assert.Contains("alpha=1", Harness.Run("show Modal Panel"));
        // Each dialog: its text, a button with its label, then the button that answers it.
        string[][] steps =
        {
            new[] { "Test 2", "Cancel Button", "Test 2 OK", "Cancel Button" },
            new[] { "Test 3", "No Button", "No", "No Button" },
            new[] { "Test 4", "Cancel Button", "Test 4 OK", "Cancel Button" },
            new[] { "Test 5", "Yes Button", "Yes", "Yes Button" },
            new[] { "Test 6", "Cancel Button", "Cancel", "Cancel Button" },
            new[] { "Test 7", "Icon Image", null, "Yes Button" },
            new[] { "Test 8", "Yes Button", "YesText", "Yes Button" },
            new[] { "Test 9", "Cancel Button", "Cancel Text", "No Button" },
            new[] { "Test 10", "No Button", "NoText", "Yes Button" },
        };
        // Each row expects the text that follows the previous row's click, so a click that failed
        // to close its dialog breaks the next row. The last click is the exception, and the check
        // after the loop covers it.
        foreach (string[] s in steps)
        {
            Assert.Contains("text=\"" + s[0] + "\"", Harness.Run("show Message Text"));
            string part = Harness.Run("show " + s[1]);
            Assert.Contains(s[1] + ": active", part);
            if (s[2] != null) Assert.Contains("label=\"" + s[2] + "\"", part);
            Harness.Run("click " + s[3]);
        }
        // Test 10's Yes does not close it; its No does, and the queue is empty.
        Assert.Contains("\"Test 10\"", Harness.Run("show Message Text"));
        Harness.Run("click No Button");
        Assert.Contains("Modal Panel: inactive", Harness.Run("show Modal Panel"));
        // Each answer ran its own handler.
        Assert.Equal(new[] { "CancelEvent", "No Event", "Cancel Event", "Yes Event", "Cancel Event", "Yes Event", "Yes Event", "No Event", "Yes Event", "No Event" },
            Log().Split('\n').Where(l => l.EndsWith("Event")));
    }

    [Fact]
    public void ADialogAskedForWhileOneIsAnsweredWaitsBehindEarlierOnes()
    {
        Harness.Start();
        Harness.Run("click Yes Button");
        // The first dialog's OK handler asks for "third" while "first" is being answered. "second"
        // was queued earlier, so it shows before "third".
        ModalPanel.Instance.ShowOkMessage("first", () => ModalPanel.Instance.ShowOkMessage("third", null), "OK");
        ModalPanel.Instance.ShowYesNoWithLabels("second", null, null, "Go", "Stop");
        foreach (string text in new[] { "first", "second", "third" })
        {
            Assert.Contains("text=\"" + text + "\"", Harness.Run("show Message Text"));
            // Only "second" has Yes and No buttons; the other two close with Cancel Button.
            Harness.Run(text == "second" ? "click Yes Button" : "click Cancel Button");
        }
        Assert.Contains("Modal Panel: inactive", Harness.Run("show Modal Panel"));
        // The Go and Stop labels applied to that dialog only.
        Assert.Contains("label=\"Yes\"", Harness.Run("show Yes Button"));    // labels put back
    }

    [Fact]
    public void AFailedOpenIsShownAsADialogWithItsIcon()
    {
        Harness.Start();
        // The address does not exist, so the open fails and the failure appears as a dialog.
        Harness.Run("click Yes Button", "type Local Address Input /nowhere/missing.wav", "click Apply Button", "wait 0.3");
        Assert.Contains("Failed to open /nowhere/missing.wav", Harness.Run("show Message Text"));
        Assert.Contains("Icon Image: active", Harness.Run("show Icon Image"));
        Assert.Contains("label=\"OK\"", Harness.Run("show Cancel Button"));
    }

    [Theory]
    [InlineData("Network DOWN again", LogType.Exception)]   // on the ignore list, any letter case
    [InlineData("Could not open the file", LogType.Warning)]
    public void IgnoredErrorsAndWarningsShowNoDialog(string message, LogType type)
    {
        Harness.Start();
        Harness.Run("click Yes Button");
        // Replaces the log handler's private ignoreList with a single entry. The exception message
        // contains that entry in a different letter case.
        MainScene.Set(Object.FindObjectOfType<ModalPanelLog>(), "ignoreList", new[] { "network down" });
        // The warning matches nothing in the list, so its lack of a dialog shows that warnings
        // never become dialogs.
        if (type == LogType.Warning) Debug.LogWarning(message);
        else Debug.LogException(new System.Exception(message));
        Assert.DoesNotContain(message, Harness.Run("show Message Text"));
        Assert.Contains("Modal Panel: inactive", Harness.Run("show Modal Panel"));
    }

    [Theory]
    [InlineData("name", "Some Value")]
    [InlineData("last", "")]               // a flag in last place has no value
    public void CommandLineFlagGivesTheNextArgument(string flag, string value)
    {
        Harness.Start();
        // Flags start with / or - and match in any case. "name" finds /Name and gives Some Value.
        // "last" finds -LAST, the final argument, and gives the empty string.
        WithArgs(new[] { "app", "/Name", "Some Value", "-Dir", "rel", "-x", "-y", "-LAST" },
            () => Assert.Equal("CommandLineUtility.GetArgValue = \"" + value + "\"", Harness.Run("call CommandLineUtility.GetArgValue " + flag)));
    }

    [Fact]
    public void DirectoryFlagNamesOnlyAnExistingFolder()
    {
        Harness.Start();
        // -out names Harness.Data, which is a folder, while /file names a wav file.
        WithArgs(new[] { "app", "-out", Harness.Data, "/file", Harness.Wav("a.wav", 1) }, () =>
        {
            // The flag is looked up as OUT, in another case, and the existing folder comes back. A
            // flag naming a file gives the empty string.
            Assert.Equal(Harness.Data, CommandLineUtility.GetDirectoryArg("OUT"));
            Assert.Equal("", CommandLineUtility.GetDirectoryArg("file"));
        });
    }

    // The program's arguments as Environment.GetCommandLineArgs would give them (read once and kept).
    static void WithArgs(string[] args, System.Action check)
    {
        // Writes the private static flags cache directly and clears it in finally, even when the
        // check fails, so later tests read the real arguments again.
        FieldInfo cache = typeof(CommandLineUtility).GetField("flags", BindingFlags.NonPublic | BindingFlags.Static);
        cache.SetValue(null, args);
        try { check(); }
        finally { cache.SetValue(null, null); }
    }

    [Fact]
    public void DiagnosticsShowThePlatformTheMessageAndTheMarksOverlay()
    {
        Harness.Start();
        string log = Log();
        // These lines are written at start-up, before any click.
        Assert.Contains("IsMobile? False    IsStandalone: True", log);
        Assert.Contains("[Warning] The message to print.", log);
        // With nothing loaded, both the debug text and the GUI overlay report the missing handler,
        // with no exception logged and no dialog.
        Harness.Run("click Yes Button", "set Marks Debug Toggle true", "set Marks Debug GUI Toggle true", "wait 0.1");
        Assert.Contains("GetCurrentVideoPanelHandler is null", Harness.Run("show Marks Debug Text"));
        Assert.Equal("GetCurrentVideoPanelHandler is null\n", GUI.LastLabel);
        Assert.Contains("Modal Panel: inactive", Harness.Run("show Modal Panel"));
        Assert.DoesNotContain("[Exception]", Log());

        // Once a.wav is loaded and has played for a second, the text reports ready and playing,
        // and the overlay shows the same mark count.
        Harness.Run("type Local Address Input " + Harness.Wav("a.wav", 3), "click Apply Button", "wait 0.3", "click Play Pause Toggle", "wait 1");
        string text = Harness.Run("show Marks Debug Text");
        Assert.Contains("VideoReady: True  IsPlaying: True", text);
        Assert.Contains("Mark count: 0", text);
        Assert.Contains("Mark count: 0", GUI.LastLabel);
    }
}
