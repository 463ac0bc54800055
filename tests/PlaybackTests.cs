/*
 * Drives the running program through Harness commands (click, type, set, hold, scroll, wait, show,
 * call) and checks the text that "show" returns for screen 1, the time counter and the play
 * toggle. Each test first builds the same two-clip playlist (a of 3 s, b of 2 s). The tests then
 * cover play and pause, stop, seeking, rate changes, single, held and scrolled steps, the loading
 * icon and switching clips. Position is read back by parsing the " time=" field of the screen
 * description as whole milliseconds, so the checks compare exact values.
 */
using System.Text.RegularExpressions;
using Xunit;

public class PlaybackTests
{
    // Starts, agrees to the prompt and adds a (3 s) and b (2 s) by typed path + Apply; a is on screen 1.
    static void StartWithTwoClips()
    {
        Harness.Start();
        // Answers the opening prompt with Yes before anything is typed into the playlist inputs.
        Harness.Run("click Yes Button");
        // Each path is applied on its own, so a becomes the first entry and b the second; the
        // half-second wait gives a time to reach screen 1 before any test reads it.
        Harness.Run("type Local Address Input " + Harness.Wav("a.wav", 3), "click Apply Button",
            "type Local Address Input " + Harness.Wav("b.wav", 2), "click Apply Button", "wait 0.5");
    }

    /// <summary>
    /// Tests look in this description for fields such as playing=, rate=, volume= and the clip's
    /// file name followed by its closing quote.
    /// </summary>
    static string Screen() => Harness.Run("show Video Screen 1");

    /// <summary>
    /// Takes the signed integer after " time="; if the field is missing, the group is empty and
    /// int.Parse throws instead of returning 0.
    /// </summary>
    static int Time() => int.Parse(Regex.Match(Screen(), @" time=(-?\d+)").Groups[1].Value);

    [Fact]
    public void PlaysPausesStopsSeeksStepsAndChangesRateAndClip()
    {
        StartWithTwoClips();
        // One second of play against the 3 s clip shows 00:01 and some hundredths; the hundredths
        // are left open because the wait is not exact.
        Harness.Run("click Play Pause Toggle", "wait 1");
        Assert.Contains("playing=True", Screen());
        Assert.Matches(@"text=""00:01\.\d\d / 00:03\.00""", Harness.Run("show Video Time Counter"));

        Harness.Run("click Play Pause Toggle");
        // The time read straight after pausing must still hold half a second later.
        int paused = Time();
        Harness.Run("wait 0.5");
        Assert.Equal(paused, Time());
        Assert.Contains("playing=False", Screen());

        Harness.Run("click Stop Button");
        Assert.Equal(0, Time());
        // The slider value is in milliseconds: 1500 shows as 00:01.50 on the counter.
        Harness.Run("set Seek Slider 1500");
        Assert.Equal(1500, Time());
        Assert.Contains("text=\"00:01.50 / 00:03.00\"", Harness.Run("show Video Time Counter"));

        Harness.Run("click Fast Forward Button");
        Assert.Contains("rate=2", Screen());
        // From rate 2, a second fast forward followed by one rewind ends at -1.5, and one more
        // rewind returns to 1; the rate after the second fast forward alone is not checked.
        Harness.Run("click Fast Forward Button", "click Rewind Button");
        Assert.Contains("rate=-1.5", Screen());
        Harness.Run("click Rewind Button");
        Assert.Contains("rate=1", Screen());

        // Each switch gets 0.3 s before the screen is read; the closing quote keeps the name from
        // matching inside a longer one.
        Harness.Run("click Next Video Button", "wait 0.3");
        Assert.Contains("b.wav\"", Screen());
        Harness.Run("click Previous Video Button", "wait 0.3");
        Assert.Contains("a.wav\"", Screen());
    }

    [Theory]
    [InlineData(3599990f, "59:59.99")]
    [InlineData(3600000f, "1:00:00.00")]
    public void TimeCounterShowsMinutesSecondsAndHundredthsWithHoursFromOneHour(float ms, string shown)
    {
        StartWithTwoClips();
        // The milliseconds are written with the invariant culture so the call command always gets
        // a dot as the decimal point; 3599990 ms is one hundredth short of an hour and still shows
        // only minutes.
        Assert.Equal("VideoPanelController.GetTimeString = \"" + shown + "\"", Harness.Run("call VideoPanelController.GetTimeString " + ms.ToString(System.Globalization.CultureInfo.InvariantCulture)));
    }

    [Theory]
    [InlineData(1500, "Forward", false, "00:02.50")]
    [InlineData(1500, "Backward", true, "00:01.40")]
    [InlineData(2500, "Forward", false, "00:02.50")]   // past the end: ignored, not clamped
    [InlineData(300, "Backward", false, "00:00.00")]   // before the start: from 0
    public void IncrementButtonsStepOneSecondOrATenthWithShift(int from, string button, bool shift, string to)
    {
        StartWithTwoClips();
        // Rows: Forward adds 1 s (1500 to 2.50), shift and Backward take 0.1 s (1500 to 1.40),
        // Forward from 2500 would pass the 3 s end so the position stays, and Backward from 300
        // lands at 0.
        Harness.Run("set Seek Slider " + from);
        if (shift) Harness.Run("hold LeftShift");
        Harness.Run("click Increment " + button + " Button");
        // Released in every row, so a held Shift never carries into the check.
        Harness.Run("release LeftShift");
        Assert.Contains("text=\"" + to + " / 00:03.00\"", Harness.Run("show Video Time Counter"));
    }

    [Fact]
    public void HoldingAStepButtonRepeatsAndScrollingStepsBySignedNotches()
    {
        StartWithTwoClips();
        // The press itself adds no step: a 1.6 s hold repeats at 0.75 s and 1.5 s, so two 1 s
        // steps take 0 to 2000.
        Harness.Run("down Increment Forward Button", "wait 1.6", "up Increment Forward Button", "wait 1");
        Assert.Equal(2000, Time());
        // One notch back (-1) steps one second down, 2000 to 1000.
        Harness.Run("scroll Increment Backward Button -1");
        Assert.Equal(1000, Time());
        // Released and pressed again before its first step, the button still steps once every 0.75 s.
        Harness.Run("scroll Increment Backward Button -1", "down Increment Forward Button", "up Increment Forward Button",
            "down Increment Forward Button", "wait 1.6", "up Increment Forward Button", "wait 1");
        // The extra notch takes 1000 to 0, the quick press and release adds nothing, and the
        // second 1.6 s hold adds two steps again, ending at 2000.
        Assert.Equal(2000, Time());
    }

    // The scroll step asks for 0.5 - 1 s; the player keeps its position within the media.
    [Fact]
    public void AScrollStepBackFromUnderASecondLeavesThePlayerAtTheStart()
    {
        StartWithTwoClips();
        Harness.Run("set Seek Slider 500", "scroll Increment Backward Button -1");
        // From 500 ms the step asks for -500 ms, yet the screen's time reads 0.
        Assert.Equal(0, Time());
        Assert.Contains("text=\"00:00.00 / 00:03.00\"", Harness.Run("show Video Time Counter"));
    }

    // Both step buttons held keep two repeats going (each every 0.76 s, 0.24 s apart), so the icon's check a second
    // after the slider's release finds the screen seeking again; once the seeks stop it hides.
    [Fact]
    public void TheLoadingIconShowsWhileTheScreenKeepsSeekingAfterTheSliderIsReleased()
    {
        // Starts with a single 20 s clip from the MarksTests helper instead of the two-clip
        // playlist.
        MarksTests.StartWith(("a.wav", 20));
        // Forward is pressed 0.2 s before Backward so their repeats are offset; the slider is
        // released 0.68 s after the first press, and the icon is read one second after that.
        Harness.Run("down Increment Forward Button", "wait 0.2", "down Increment Backward Button", "wait 0.48", "up Seek Slider", "wait 1");
        Assert.StartsWith("Loading Icon: active", Harness.Run("show Loading Icon"));
        // Only Forward is released here; a second later the icon must be hidden.
        Harness.Run("up Increment Forward Button", "wait 1");
        Assert.StartsWith("Loading Icon: inactive", Harness.Run("show Loading Icon"));
    }

    [Fact]
    public void NextAndPreviousWrapAndOpenTheNewClipAtItsStart()
    {
        StartWithTwoClips();
        // a is at 2500 ms when Next moves to b.
        Harness.Run("set Seek Slider 2500", "click Next Video Button", "wait 0.3");
        Assert.Contains("b.wav\"", Screen());
        Assert.Equal(0, Time());   // b is shorter than 2.5 s: it opens at its start, not its end
        Harness.Run("click Play Pause Toggle", "wait 0.5");
        Assert.Contains("playing=True", Screen());

        // Next from the last entry wraps to the first, and Previous from the first wraps back to
        // the last.
        Harness.Run("click Next Video Button", "wait 0.3");
        Assert.Contains("a.wav\"", Screen());
        Harness.Run("click Previous Video Button", "wait 0.3");
        Assert.Contains("b.wav\"", Screen());
    }

    [Fact]
    public void AClipEndingPlaysTheNextAndTheLastReturnsToTheFirstStopped()
    {
        StartWithTwoClips();
        // 3.5 s passes the end of a's 3 s, so b has started and is playing.
        Harness.Run("click Play Pause Toggle", "wait 3.5");
        Assert.Contains("b.wav\"", Screen());
        Assert.Contains("playing=True", Screen());

        // Another 2.5 s passes b's 2 s end; after the last clip the player returns to a stopped,
        // and the toggle's value is False as well.
        Harness.Run("wait 2.5");
        Assert.Contains("a.wav\"", Screen());
        Assert.Contains("playing=False", Screen());
        Assert.Contains("value=False", Harness.Run("show Play Pause Toggle"));
    }
}
