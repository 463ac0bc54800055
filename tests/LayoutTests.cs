// Fullscreen (both handlers) and the controls' fades, the menu panels, side panels, watermark, cursor and loading icon.
using Xunit;

public class LayoutTests
{
    /// <summary>
    /// Every test begins with a new program from the harness and answers the opening prompt with
    /// Yes, so that later commands act on the editor and not on that prompt.
    /// </summary>
    static void Start()
    {
        Harness.Start();
        Harness.Run("click Yes Button");
    }

    [Fact]
    public void FullscreenButtonMovesTheControlsIntoTheFooterAndBackWithFades()
    {
        Start();
        // A three-second WAV is loaded, and the short wait lets it finish loading before anything
        // is measured. The windowed string keeps the exact text of the video container and marker
        // bar, so the exit check can compare the two strings directly.
        Harness.Run("type Local Address Input " + Harness.Wav("a.wav", 3), "click Apply Button", "wait 0.3");
        string windowed = Harness.Run("show Video Container", "show Marker Bar");
        Harness.Run("click Fullscreen Button");
        // Entering fullscreen widens the video container's offsets by two on every side. It moves
        // the playback controls under the fullscreen container and makes the slider container 1665
        // wide instead of 1500.
        Assert.Contains("offsetMin=(-2, -2) offsetMax=(2, 2)", Harness.Run("show Video Container"));
        Assert.StartsWith("Playback Controls: active", Harness.Run("show Fullscreen Container/Playback Controls"));
        Assert.Contains("size=(1665, 40)", Harness.Run("show Video Slider Container"));
        Assert.Contains("rect=(-45, 225)", Harness.Run("show Watermark"));
        Assert.Contains("Windowed Icon: active", Harness.Run("show Windowed Icon"));
        // After four seconds with no input, the fullscreen container has faded to alpha 0. A click
        // on the catcher brings it back to 1 within a second. The space after each number stops
        // "alpha=0" from matching a value such as 0.5.
        Harness.Run("wait 4");
        Assert.Contains("alpha=0 ", Harness.Run("show Fullscreen Container"));
        Harness.Run("click Click To Show Playback Controls", "wait 1");
        Assert.Contains("alpha=1 ", Harness.Run("show Fullscreen Container"));

        // A second click leaves fullscreen. Controls and marker bar must return to the bottom
        // panel, the slider must shrink back to 1500, and the watermark must go from y 225 back to
        // 45.
        Harness.Run("click Fullscreen Button");
        Assert.StartsWith("Fullscreen Container: inactive", Harness.Run("show Fullscreen Container"));
        Assert.Contains("Playback Controls: active", Harness.Run("show Bottom Panel/Playback Controls"));
        Assert.Contains("Marker Bar: active", Harness.Run("show Bottom Panel/Marker Bar"));
        Assert.Contains("size=(1500, 40)", Harness.Run("show Video Slider Container"));
        // The layout must match the captured string exactly, so any offset or size left over from
        // fullscreen fails this check.
        Assert.Equal(windowed, Harness.Run("show Video Container", "show Marker Bar"));
        Assert.Contains("size=(120, 60)", Harness.Run("show Fullscreen Button"));
        Assert.Contains("rect=(-45, 45)", Harness.Run("show Watermark"));
    }

    // The second fullscreen handler: its button enters, Escape (with the pointer on the screen) leaves and restores each part.
    [Fact]
    public void EscapeLeavesHoloFullscreenAndRestoresTheWindowedLayout()
    {
        Start();
        string windowed = Harness.Run("show Video Container");
        Harness.Run("click Holo Fullscreen Button");
        // This handler sets the offsets to zero. It lays the bottom panel, the marker and
        // timestamp panel and the annotation display out inside its own container.
        Assert.Contains("offsetMin=(0, 0) offsetMax=(0, 0)", Harness.Run("show Video Container"));
        Assert.Contains("size=(1620, 100)", Harness.Run("show Holo Fullscreen Container/Bottom Panel"));
        Assert.Contains("size=(100, 100)", Harness.Run("show Holo Fullscreen Container/Marker And Timestamp Panel"));
        Assert.Contains("size=(100, 100)", Harness.Run("show Holo Fullscreen Container/Annotation Display"));
        Assert.Contains("rect=(-45, 225) size=(100, 100)", Harness.Run("show Watermark"));
        // The drag puts the pointer on the screen before Escape is pressed. Entering again
        // afterwards shows that leaving reset the handler, since the offsets go back to zero.
        Harness.Run("drag Seek Slider 10 10 20 20", "key Escape");
        Assert.Equal(windowed, Harness.Run("show Video Container"));
        Assert.Contains("Bottom Panel: active", Harness.Run("show Main Canvas/Bottom Panel"));
        Harness.Run("click Holo Fullscreen Button");
        Assert.Contains("offsetMin=(0, 0) offsetMax=(0, 0)", Harness.Run("show Video Container"));
    }

    /// <summary>
    /// Each row gives a button, the Editor UI flag it raises and whether a second click clears that
    /// flag. The Add Video button's panel stays open on a second click.
    /// </summary>
    [Theory]
    [InlineData("File Button", "ShowFilePanel", true)]
    [InlineData("Add Button", "ShowAddPanel", true)]
    [InlineData("Help Button", "ShowHelpPanel", true)]
    [InlineData("Add Video Button", "ShowSelectVideoPanel", false)]
    public void MenuButtonsOpenTheirPanelAndToggleAsTheirCodeSays(string button, string panel, bool toggles)
    {
        Start();
        Harness.Run("click " + button);
        string editor = Harness.Run("show Editor UI");
        Assert.Contains(panel + "=True", editor);
        // Splitting on "=True" and counting the gaps checks that exactly one panel flag is raised.
        Assert.Equal(1, editor.Split("=True").Length - 1);
        Harness.Run("click " + button);
        // The expected text is built from !toggles, which prints as True or False in the same form
        // as the flag. For example, a toggling button must show "ShowFilePanel=False".
        Assert.Contains(panel + "=" + !toggles, Harness.Run("show Editor UI"));
        // A third click, a pointer drag and Escape must close every panel, whatever state the
        // second click left. None of the three menu buttons may keep fillCenter off.
        Harness.Run("click " + button, "drag Seek Slider 10 10 20 20", "key Escape");
        Assert.DoesNotContain("=True", Harness.Run("show Editor UI"));
        Assert.DoesNotContain("fillCenter=False", Harness.Run("show File Button", "show Add Button", "show Help Button"));
    }

    // The panel mover, called as a scene binding would: one panel in view, and leaving the open-video panel empties its addresses.
    [Fact]
    public void PanelMoverShowsOnePanelAndClearsTheAddressesItLeaves()
    {
        Start();
        // Calls the handler's methods directly, in this order: open the video panel, type an
        // address, then switch to the file panel.
        Harness.Run("call PanelActivationHandler.ShowOpenVideoPanel", "type Local Address Input /x.avi", "call PanelActivationHandler.ShowFilePanel");
        // The file panel moves to the origin and the select-video panel rests at y 850. The
        // address typed before the switch is emptied.
        Assert.Contains("rect=(0, 0)", Harness.Run("show File Panel"));
        Assert.Contains("rect=(0, 850)", Harness.Run("show Select Video Panel"));
        Assert.Contains("text=\"\"", Harness.Run("show Local Address Input"));
    }

    [Fact]
    public void SidePanelsSpeedIndicatorWatermarkCursorAndLoadingIcon()
    {
        Start();
        // Each toggle slides the right panel between x 500 and 800 within half a second. The speed
        // indicator's x moves along with it.
        Harness.Run("click Right Panel Toggle", "wait 0.5");
        Assert.Contains("rect=(800, 0)", Harness.Run("show Right Panel"));
        Assert.Contains("rect=(-11", Harness.Run("show Speed Indicator"));
        Harness.Run("click Right Panel Toggle", "wait 0.5");
        Assert.Contains("rect=(500, 0)", Harness.Run("show Right Panel"));
        Assert.Contains("rect=(-9", Harness.Run("show Speed Indicator"));
        Harness.Run("click Left Panel Toggle", "wait 0.5");
        Assert.Contains("rect=(-300, 0)", Harness.Run("show Left Panel"));

        // The watermark's text is captured before the pointer moves. After the drag and 3.1
        // seconds it must differ, which shows the watermark moved or changed.
        string watermark = Harness.Run("show Watermark");
        Harness.Run("drag Seek Slider 10 10 20 20", "wait 3.1");
        Assert.NotEqual(watermark, Harness.Run("show Watermark"));
        // The cursor shows right after pointer movement and is hidden after 5.5 more idle seconds.
        // It shows again on the next drag.
        Assert.Contains("= True", Harness.Run("call Cursor.visible"));
        Harness.Run("wait 5.5");
        Assert.Contains("= False", Harness.Run("call Cursor.visible"));
        Harness.Run("drag Seek Slider 30 30 40 40");
        Assert.Contains("= True", Harness.Run("call Cursor.visible"));
        // With nothing loading, the loading icon stays inactive.
        Assert.StartsWith("Loading Icon: inactive", Harness.Run("show Loading Icon"));
    }
}
