// Marks: each kind added through its dialogue in the scene, acting during playback.
using System.IO;
using Xunit;

public class MarksTests
{
    // A fresh program with the analytics prompt answered and these WAVs (name, seconds) in the playlist.
    internal static void StartWith(params (string name, float seconds)[] media)
    {
        Harness.Start();
        Harness.Run("click Yes Button");
        foreach (var m in media) Harness.Run("type Local Address Input " + Harness.Wav(m.name, m.seconds), "click Apply Button");
        Harness.Run("wait 0.5");
    }

    // A medium with a picture: a WAV under a video extension, so the zoom button is shown.
    static readonly (string, float) Video = ("clip.avi", 20);

    /// <summary>
    /// Reads the whole milliseconds after " time=" in the first screen's text. For example, "
    /// time=8421" gives 8421. Any fraction is cut off by the digit-only pattern.
    /// </summary>
    static float Time() => float.Parse(System.Text.RegularExpressions.Regex.Match(Harness.Run("show Video Screen 1"), @" time=(\d+)").Groups[1].Value);

    [Fact]
    public void JumpMarkSeeksFromItsStartToItsEnd()
    {
        StartWith(("a.wav", 20));
        // Slider values are in milliseconds, so 2050 and 8000 show as 00:02.05 and 00:08.00. A
        // jump mark creates a second icon, which must be active.
        Harness.Run("set Seek Slider 2050", "click Jump Mark Button", "set Seek Slider 8000", "click Mark Apply Button");
        Assert.Contains("Start: 00:02.05\\nEnd: 00:08.00", Harness.Run("show Mark Info Button(Clone)"));
        Assert.Contains("active", Harness.Run("show Mark Icon Template(Clone)#2"));
        // Playing from 1 s reaches the start at 2.05 s after about a second and jumps to 8 s. The
        // rest of the 1.5 s leaves the time between 8000 and 9000.
        Harness.Run("set Seek Slider 1000", "click Play Pause Toggle", "wait 1.5");
        Assert.InRange(Time(), 8000, 9000);
    }

    // Reached by the clip before it, a video whose marks do not seek at its start plays on.
    [Fact]
    public void AClipWithMarksPlaysOnWhenTheOneBeforeItEnds()
    {
        StartWith(("a.avi", 2), ("b.avi", 20));
        // The speed mark is placed at 5 s in b.avi, which is 20 s long. Playback then starts in
        // a.avi, which is 2 s long, so after 3 s b.avi must have taken over and still be playing.
        Harness.Run("click Next Video Button", "wait 0.3", "set Seek Slider 5000", "click Speed Mark Button", "click Mark Apply Button",
            "click Previous Video Button", "wait 0.3", "click Play Pause Toggle", "wait 3");
        Assert.Matches(@"b\.avi"" time=\d+ duration=20000 playing=True", Harness.Run("show Video Screen 1"));
    }

    // Both times are rounded to whole seconds: an end in the same second as the start is refused too.
    [Theory]
    [InlineData("Jump Mark Button", 4600, 5400)]
    [InlineData("Loop Mark Button", 4000, 3000)]
    public void AnEndBeforeTheStartIsRefused(string button, int start, int end)
    {
        StartWith(("a.wav", 20));
        // Each row sets a start, opens the dialogue, sets an end and applies. For example, 4600
        // and 5400 both round to 5 s, while 3000 is simply before 4000. Either way the refusal
        // message shows and no mark info with "Start:" is created.
        Harness.Run("set Seek Slider " + start, "click " + button, "set Seek Slider " + end, "click Mark Apply Button");
        Assert.Contains("select an end point that is after the start point", Harness.Run("show Message Text"));
        Assert.DoesNotContain("Start:", Harness.Run("show Mark Info Button(Clone)"));
    }

    [Fact]
    public void SpeedMarkSetsTheRateAndABackwardSeekResetsIt()
    {
        StartWith(("a.wav", 20));
        // A 2x speed mark at 2 s shows "2x" on its icon. Playing from 1 s passes 2 s, so the rate
        // becomes 2. A seek back to 0.5 s returns the rate to 1.
        Harness.Run("set Seek Slider 2000", "click Speed Mark Button", "set Speed Dropdown 2x", "click Mark Apply Button");
        Assert.Contains("text=\"2x\"", Harness.Run("show Mark Icon Template(Clone)/Mark Icon Label"));
        Harness.Run("set Seek Slider 1000", "click Play Pause Toggle", "wait 1.5");
        Assert.Contains("rate=2", Harness.Run("show Video Screen 1"));
        Harness.Run("set Seek Slider 500", "wait 0.1");
        Assert.Contains("rate=1", Harness.Run("show Video Screen 1"));
    }

    // The loop from 4 s to 6 s plays its span again three times, so 12 s from 3 s end at 9 s, not 15 s.
    [Fact]
    public void LoopRepeatsItsCount()
    {
        StartWith(("a.wav", 20));
        Harness.Run("set Seek Slider 4000", "click Loop Mark Button", "set Seek Slider 6000", "set Loop Count Dropdown 3x", "click Mark Apply Button");
        Assert.Contains("Looping: 3x", Harness.Run("show Mark Info Button(Clone)"));
        // The range 8700 to 9300 allows for timing drift over the twelve seconds of play.
        Harness.Run("set Seek Slider 3000", "click Play Pause Toggle", "wait 12");
        Assert.InRange(Time(), 8700, 9300);
    }

    // The edit path restores the crop area from the saved offsets in the order AddMark wrote them.
    [Fact]
    public void CropZoomMarkZoomsThePictureAndItsEditRestoresTheArea()
    {
        StartWith(Video);
        // Dragging the NE corner from (500, 500) to (300, 400) moves it by (-200, -100). The edit
        // below expects exactly that offset back.
        Harness.Run("set Seek Slider 10000", "click Zoom Mark Button", "drag NE Corner 500 500 300 400", "click Mark Apply Button");
        Assert.Contains("Crop & Zoom", Harness.Run("show Mark Info Button(Clone)"));
        Harness.Run("set Seek Slider 9000", "click Play Pause Toggle", "wait 1.5");
        // During playback past 10 s the picture is scaled above 1 on both axes and no longer at
        // (1, 1, 1).
        Assert.Matches(@"scale=\(1\.\d+, 1\.\d+, 1\)", Harness.Run("show Video Screen 1"));
        Assert.DoesNotContain("scale=(1, 1, 1)", Harness.Run("show Video Screen 1"));
        Harness.Run("click Play Pause Toggle", "click Mark Info Button(Clone)/Edit Mark Button");
        Assert.Contains("offsetMax=(-200, -100)", Harness.Run("show Zoom Mark Crop Area"));
    }

    // Cancel undoes what the speed and crop dialogues lock and show; a new mark's dialogue (after a cancelled edit too) has no Use Existing.
    [Fact]
    public void CancelLeavesPlaybackUsableAndTheCropAreaHidden()
    {
        StartWith(Video);
        // A loop mark from 0 to 6 s is edited and then cancelled. A new speed dialogue opened
        // after that must keep Use Existing hidden by its parent.
        Harness.Run("click Loop Mark Button", "set Seek Slider 6000", "click Mark Apply Button", "click Mark Info Button(Clone)/Edit Mark Button", "click Cancel Edit Button");
        Harness.Run("click Speed Mark Button");
        Assert.Contains("hidden by a parent", Harness.Run("show Use Existing Button"));
        // Cancelling the speed and zoom dialogues must leave the play toggle and the slider
        // usable. The crop area must be inactive and the video panel's Mask must not be disabled.
        Harness.Run("click Cancel Mark Button", "click Zoom Mark Button", "click Cancel Mark Button");
        Assert.Contains("interactable=True", Harness.Run("show Play Pause Toggle"));
        Assert.Contains("interactable=True", Harness.Run("show Seek Slider"));
        Assert.StartsWith("Zoom Mark Crop Area: inactive", Harness.Run("show Zoom Mark Crop Area"));
        Assert.DoesNotContain("disabled: Mask", Harness.Run("show Video Panel 1"));
    }

    // While paused only crop marks are checked: a scrub back resets the crop, a scrub past both marks crops at the normal rate.
    [Fact]
    public void APausedScrubActsOnCropMarksOnly()
    {
        StartWith(Video);
        // There is a 2x speed mark at 2 s and a crop mark at 10 s. A paused scrub to 5 s must show
        // no crop. A scrub to 12 s shows the 1.115 scale, while the rate stays 1.
        Harness.Run("set Seek Slider 2000", "click Speed Mark Button", "set Speed Dropdown 2x", "click Mark Apply Button");
        Harness.Run("set Seek Slider 10000", "click Zoom Mark Button", "drag NE Corner 500 500 300 400", "click Mark Apply Button");
        Harness.Run("set Seek Slider 5000", "wait 0.1");
        Assert.DoesNotContain("scale=(1.115", Harness.Run("show Video Screen 1"));
        Harness.Run("set Seek Slider 12000", "wait 0.1");
        Assert.Contains("scale=(1.115, 1.115, 1)", Harness.Run("show Video Screen 1"));
        Assert.Contains("rate=1", Harness.Run("show Video Screen 1"));
    }

    [Fact]
    public void EditReplacesTheEntryAndDeleteRemovesIt()
    {
        StartWith(("a.wav", 20));
        // A speed mark is placed at 2 s and a loop from 4 to 6 s. Editing the second one with Use
        // Existing seeks to its start, as the 04.00 counter shows.
        Harness.Run("set Seek Slider 2000", "click Speed Mark Button", "click Mark Apply Button");
        Harness.Run("set Seek Slider 4000", "click Loop Mark Button", "set Seek Slider 6000", "click Mark Apply Button");
        Harness.Run("click Mark Info Button(Clone)#2/Edit Mark Button", "click Use Existing Button");
        Assert.Contains("04.00", Harness.Run("show Video Time Counter"));
        // Applying a new end of 9 s with a 2x count replaces the loop entry, since no third info
        // button appears. Removing the speed mark makes the loop the first and only entry.
        Harness.Run("set Seek Slider 9000", "set Loop Count Dropdown 2x", "click Mark Apply Button", "wait 2");
        Assert.Contains("End: 00:09.00\\nLooping: 2x", Harness.Run("show Mark Info Button(Clone)#2"));
        Assert.Contains("no object", Harness.Run("show Mark Info Button(Clone)#3"));
        Harness.Run("click Mark Info Button(Clone)/Remove Mark Button");
        Assert.Contains("Looping", Harness.Run("show Mark Info Button(Clone)"));
        Assert.Contains("no object", Harness.Run("show Mark Info Button(Clone)#2"));
    }

    [Fact]
    public void JumpStartedInOneVideoEndsInTheNext()
    {
        StartWith(("a.wav", 20), ("b.wav", 10));
        // The jump starts at 5 s in a.wav and gets its end at 3 s in b.wav. Its info then shows
        // the end as 00:20.00, the length of a.wav.
        Harness.Run("set Seek Slider 5000", "click Jump Mark Button", "click Video Playlist item(Clone)#2", "wait 0.5");
        Harness.Run("set Seek Slider 3000", "click Mark Apply Button", "click Video Playlist item(Clone)", "wait 0.5");
        Assert.Contains("Start: 00:05.00\\nEnd: 00:20.00", Harness.Run("show Mark Info Button(Clone)"));
        // Playing a.wav from 4 s passes 5 s, which switches to b.wav and lands between 3 and 4 s.
        Harness.Run("set Seek Slider 4000", "click Play Pause Toggle", "wait 1.5");
        Assert.Contains("b.wav", Harness.Run("show Video Screen 1"));
        Assert.InRange(Time(), 3000, 4000);
    }

    [Theory]
    [InlineData("Speed Mark Button", "Speed marks cannot span multiple videos.")]
    [InlineData("Loop Mark Button", "Loop marks cannot span multiple videos.")]
    public void OtherMarksAreCancelledWhenTheVideoSwitches(string button, string message)
    {
        StartWith(("a.wav", 20), ("b.wav", 10));
        // Starting a speed or loop mark and then switching video cancels it with its message. No
        // icon is left behind, and the harness's exact missing-object text is matched.
        Harness.Run("set Seek Slider 2000", "click " + button, "click Next Video Button", "wait 0.5");
        Assert.Contains(message, Harness.Run("show Message Text"));
        Assert.Equal("error: no object named 'Mark Icon Template(Clone)'", Harness.Run("show Mark Icon Template(Clone)"));
    }

    [Fact]
    public void IconsAreRebuiltWhenTheScreenSizeChanges()
    {
        StartWith(Video);
        // A crop mark is made and then the screen is resized. The icons are rebuilt with the label
        // "Custom", and there is still exactly one info button, so the rebuild makes no duplicate.
        Harness.Run("set Seek Slider 10000", "click Zoom Mark Button", "drag NE Corner 500 500 300 300", "click Mark Apply Button");
        Harness.Run("screen 1280 720", "wait 0.1");
        Assert.Contains("text=\"Custom\"", Harness.Run("show Mark Icon Template(Clone)/Mark Icon Label"));
        Assert.Contains("Crop & Zoom", Harness.Run("show Mark Info Button(Clone)"));
        Assert.Contains("no object", Harness.Run("show Mark Info Button(Clone)#2"));
    }

    // An annotation comes in with a loaded file; its JSON text is shown flattened, one line a key.
    [Fact]
    public void AnnotationShowsItsFlattenedTextDuringItsSpan()
    {
        StartWith();
        // The .imk file holds one collection with a type-5 mark at 1 s whose ExtraData is JSON
        // inside a string. Its FilePath names the WAV, so opening the file also brings in the
        // media.
        string media = Harness.Wav("a.wav", 20), imk = Path.Combine(Harness.Data, "ann.imk");
        File.WriteAllText(imk, "{\"markCollections\":[{\"marks\":[{\"Type\":5,\"Time\":1.0,\"Value\":2.0,\"ExtraData\":" +
            "\"{\\\"Speaker\\\":\\\"Ann\\\",\\\"Slide\\\":{\\\"No\\\":3},\\\"Tags\\\":[1,2]}\"}],\"DurationSec\":20.0,\"Name\":\"a.wav\",\"FilePath\":\"" + media + "\",\"UniqueID\":0}]}");
        // The file is chosen through the browser's Submit with its full path. The wait lets both
        // the marks and the media load.
        Harness.Run("click File Button", "click Open File Button", "call FileBrowser.Submit " + imk, "wait 1");
        Assert.Contains("At: 00:01.0", Harness.Run("show Mark Info Button(Clone)"));
        Harness.Run("click Play Pause Toggle", "wait 1.5");
        // At 1.5 s, top-level keys are followed by spaces and their value. A nested object gets a
        // key line and then tab-indented children, and an array is shown in parentheses. One
        // second later the display is inactive.
        Assert.Contains("text=\"Speaker:     Ann\\nSlide:\\n\tNo:     3\\nTags:     (1, 2)\"", Harness.Run("show Annotation Text"));
        Harness.Run("wait 1");
        Assert.Contains("Annotation Display: inactive", Harness.Run("show Annotation Display"));
    }
}
