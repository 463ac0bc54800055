// The set-up wizard, webcams and drag and drop of screens; crop-and-zoom, alignment and mirror-mimic.
using System;
using System.IO;
using Xunit;

public class ScreensTests
{
    // Starts with the given webcams; returns a video (a WAV under a video name, so the zoom mark is offered).
    static string Start(string webcams = null)
    {
        // Webcam names go in comma-separated through UNITY_WEBCAMS before start; null removes the
        // variable, so no webcams are named.
        Environment.SetEnvironmentVariable("UNITY_WEBCAMS", webcams);
        Harness.Start();
        Harness.Run("click Yes Button");
        // The 4 s WAV is copied under a .avi name in the data folder, giving a video file name
        // over audio content.
        string video = Path.Combine(Harness.Data, "v.avi");
        File.Copy(Harness.Wav("v.wav", 4), video);
        return video;
    }

    /// <summary>
    /// Adds one playlist entry and gives it 0.3 s to load.
    /// </summary>
    static void AddVideo(string path) => Harness.Run("type Local Address Input " + path, "click Apply Button", "wait 0.3");

    [Fact]
    public void WizardTwoScreensTakeAVideoAndAWebcamAndSwapByDragAndDrop()
    {
        string video = Start("Cam A,Cam B");
        // Two screens are chosen, then the first option on each of the next two pages, so screen 1
        // takes the video added next.
        Harness.Run("click New Presentation Button", "wait 0.6", "click Set Up Button 2", "click Set Up Button 1", "click Set Up Button 1");
        AddVideo(video);
        // Screen 2 takes the first webcam listed, Cam A; once both screens are filled the wizard
        // closes and the count is 2.
        Harness.Run("click Set Up Button 2", "click Webcam Option(Clone)#1/Webcam Option Button", "wait 0.2");
        Assert.Contains("inactive", Harness.Run("show Set Up Wizard"));
        Assert.Contains("= 2", Harness.Run("call VideoPanelController.ScreenCount"));
        Assert.Contains("Webcam Stream: Cam A", Harness.Run("show Video Playlist item(Clone)#2/Label"));

        // Dropping the webcam entry on screen 2 shows Cam A there, playing.
        Harness.Run("drag Video Playlist item(Clone)#2 100 100 700 300 Video Screen 2");
        Assert.Contains("texture=\" Cam A\" webcam=\"Cam A\" playing=True", Harness.Run("show Video Screen 2"));

        // Dropping screen 1 on screen 2 swaps them: the video screen now sits in panel 2 and
        // screen 2 in panel 1.
        Harness.Run("drag Video Screen 1 100 100 700 300 Video Screen 2");
        Assert.Contains("v.avi", Harness.Run("show Video Panel 2/Video Screen 1"));
        Assert.Contains("Cam A", Harness.Run("show Video Panel 1/Video Screen 2"));

        // Dropped on what is not a screen, the carried screen goes back to its panel, opaque again.
        Harness.Run("drag Video Screen 1 100 100 700 300 Speed Indicator");
        Assert.Contains("alpha=1 ", Harness.Run("show Video Panel 2/Video Screen 1"));
        // The Speed Indicator, though it was the drop target, does not end up in panel 2.
        Assert.Contains("no object", Harness.Run("show Video Panel 2/Speed Indicator"));
    }

    // Set up again from the file menu, the wizard takes a webcam as it did the first time (Cam A, which failed to open as a
    // playlist entry, is not offered again).
    [Fact]
    public void ASecondSetUpTakesAWebcamAgain()
    {
        Start("Cam A,Cam B");
        Harness.Run("click New Presentation Button", "wait 0.6", "click Set Up Button 1", "click Set Up Button 2", "click Webcam Option(Clone)#1/Webcam Option Button", "wait 0.5");
        // The file menu reopens the wizard, and the same clicks pick the first webcam offered, now
        // Cam B.
        Harness.Run("click File Button", "click Set Up Screens Button", "wait 0.6", "click Set Up Button 1", "click Set Up Button 2", "click Webcam Option(Clone)#1/Webcam Option Button", "wait 0.5");
        Assert.Contains("Set Up Wizard: inactive", Harness.Run("show Set Up Wizard"));
        Assert.Contains("Webcam Stream: Cam B", Harness.Run("show Video Playlist item(Clone)#2/Label"));
    }

    [Fact]
    public void WebcamOnTheOnlyScreenIsStoppedWhenAVideoTakesItsPlace()
    {
        string video = Start("Cam A");
        // With one camera the option is cloned once, so it is named without a number.
        Harness.Run("click New Presentation Button", "wait 0.6", "click Set Up Button 1", "click Set Up Button 2", "click Webcam Option(Clone)/Webcam Option Button", "wait 0.5");
        Assert.Contains("webcam=\"Cam A\" playing=True", Harness.Run("show Video Screen 1"));
        AddVideo(video);
        Harness.Run("click Video Playlist item(Clone)#2", "wait 0.3");
        string screen = Harness.Run("show Video Screen 1");
        // The video replaces the webcam: screen 1 shows the default texture with v.avi, and the
        // rotation field is gone.
        Assert.Contains("texture=\"Default Video Texture\"", screen);
        Assert.Contains("v.avi", screen);
        Assert.DoesNotContain("rotation", screen);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(3)]
    [InlineData(4)]
    public void WizardAsksForEachScreenInTurnThenCloses(int screens)
    {
        Start("Cam 1,Cam 2,Cam 3,Cam 4");
        // After 1.2 s, Set Up Button n picks n screens.
        Harness.Run("click New Presentation Button", "wait 1.2", "click Set Up Button " + screens);
        for (int i = 1; i <= screens; i++)
        {
            Assert.Contains("Select What to Display on Screen " + i, Harness.Run("show Set Up Header Text"));
            // Each screen, in order 1 to n, is filled with the first webcam option; the header
            // names the screen asked about.
            Harness.Run("click Set Up Button 2", "click Webcam Option(Clone)#1/Webcam Option Button", "wait 0.1");
        }
        Assert.Contains("Set Up Wizard: inactive", Harness.Run("show Set Up Wizard"));
        // Exactly n panels are active and ScreenCount equals n; the next panel is checked only
        // when fewer than four are used.
        Assert.StartsWith("Video Panel " + screens + ": active", Harness.Run("show Video Panel " + screens));
        if (screens < 4) Assert.StartsWith("Video Panel " + (screens + 1) + ": inactive", Harness.Run("show Video Panel " + (screens + 1)));
        Assert.Contains("= " + screens, Harness.Run("call VideoPanelController.ScreenCount"));
    }

    [Fact]
    public void OverlaidScreensFillTheContainerAndTheForegroundFades()
    {
        string video = Start();
        // Two screens and the second layout overlay them: panel 2 has zero offsets, so it fills
        // the container.
        Harness.Run("click New Presentation Button", "click Set Up Button 2", "click Set Up Button 2");
        Assert.Contains("Opaque, Background Screen", Harness.Run("show Set Up Header Text"));
        Assert.Contains("offsetMin=(0, 0) offsetMax=(0, 0)", Harness.Run("show Video Panel 2"));
        Harness.Run("click Set Up Button 1");
        AddVideo(video);
        Assert.Contains("Transparent, Foreground Screen", Harness.Run("show Set Up Header Text"));
        // The background video is added first, then the foreground one.
        Harness.Run("click Set Up Button 1");
        AddVideo(video);
        // Item 1's opacity slider at 0.25 shows as alpha 0.25 in screen 2's colour, with the other
        // channels kept at 1.
        Harness.Run("wait 0.2", "set Video Playlist item(Clone)#1/Content/Opacity Slider 0.25");
        Assert.Contains("inactive", Harness.Run("show Set Up Wizard"));
        Assert.Contains("colour=(1, 1, 1, 0.25)", Harness.Run("show Video Screen 2"));
    }

    // The zoom mark's crop area: NW and SE handles, then the mark applies the crop to screen 1.
    [Theory]
    [InlineData(100, 416, 290, 100, "rect=(710, 484)", "scale=(2, 2, 1)")]        // the lower left quarter
    [InlineData(455, 658, 1000, 342, "rect=(-236.667, -0)", "scale=(1.333, 1.333, 1)")] // wider than high: the width sets the scale
    public void CropAreaFromTheHandlesIsAppliedToTheScreen(float nwX, float nwY, float seX, float seY, string position, string scale)
    {
        AddVideo(Start());
        Harness.Run("click Zoom Mark Button");
        Assert.Contains("Select Area to Zoom", Harness.Run("show Mark Confirm Dialogue/Message"));
        // The NW handle starts at (100, 900) and the SE handle at (1000, 100); the second row's
        // area is 545 wide and 316 high, and its scale is 1.333.
        Harness.Run($"drag NW Corner 100 900 {nwX} {nwY}", $"drag SE Corner 1000 100 {seX} {seY}", "click Mark Apply Button", "wait 0.1");
        Assert.Contains("Zoom Mark Crop Area: inactive", Harness.Run("show Zoom Mark Crop Area"));
        string screen = Harness.Run("show Video Screen 1");
        Assert.Contains(position, screen);
        Assert.Contains(scale, screen);
    }

    [Theory]
    [InlineData("drag East Side 1300 500 50 500")]             // narrower than 35
    [InlineData("drag Zoom Mark Crop Area 500 500 1500 500")]  // past the right edge
    [InlineData("drag NW Corner 500 500 350 650")]             // past the top and left edges
    [InlineData("drag SW Corner 500 500 600 -100")]            // past the bottom edge
    public void CropAreaKeepsItsLastGoodPlaceWhenAnEditBreaksALimit(string edit)
    {
        AddVideo(Start());
        // Pulling each handle 100 in from its start gives offsets of 100 on every side; each edit
        // in the data then breaks a limit, and the area's description must stay exactly the same
        // text.
        Harness.Run("click Zoom Mark Button", "drag NW Corner 100 900 200 800", "drag SE Corner 1000 100 900 200");
        string good = Harness.Run("show Zoom Mark Crop Area");
        Assert.Contains("offsetMin=(100, 100) offsetMax=(-100, -100)", good);
        Harness.Run(edit);
        Assert.Equal(good, Harness.Run("show Zoom Mark Crop Area"));
    }

    [Fact]
    public void MirrorMimicListsSelectsRotatesAndClosesWebcams()
    {
        Start("Cam A,Cam B");
        // After 3.5 s, Cam B is the second option listed.
        Harness.Run("wait 3.5");
        Assert.Contains("Cam B", Harness.Run("show Mirror Webcam Option(Clone)#2/Mirror Webcam Name"));
        // Selecting Cam B and rotating it shows it mirrored, at rotation (0, 180, 0).
        Harness.Run("click Webcam Info Button", "click Mirror Webcam Option(Clone)#2", "click Rotate Webcam Button");
        Assert.Contains("texture=webcam \"Cam B\" playing=True", Harness.Run("show Webcam Panel"));
        Assert.Contains("rotation=(0, 180, 0)", Harness.Run("show Webcam Panel"));
        Assert.Contains("\"Cam B\"", Harness.Run("show Webcam Info Button/Webcam Name Text"));
        // Closing the webcam removes its texture and resets the name to Webcam, while Cam B stays
        // listed.
        Harness.Run("click Close Webcam Button", "wait 1");
        Assert.DoesNotContain("texture=webcam", Harness.Run("show Webcam Panel"));
        Assert.Contains("\"Webcam\"", Harness.Run("show Webcam Info Button/Webcam Name Text"));
        Assert.Contains("Cam B", Harness.Run("show Mirror Webcam Option(Clone)#2/Mirror Webcam Name"));
    }

    // The background video button waits for a playlist entry and its remove button clears it; the webcam controls wait for a webcam.
    [Fact]
    public void MirrorMimicControlsWaitForWhatTheyActOn()
    {
        string video = Start("Cam A");
        // Before a video or a webcam exists, the click command reports the video button not
        // interactable and the close button not shown.
        Assert.Contains("not interactable", Harness.Run("click Mirror Mimic Video Info Button"));
        Assert.Contains("not shown", Harness.Run("click Close Webcam Button"));
        AddVideo(video);
        Harness.Run("click Mirror Mimic Video Info Button");
        Assert.StartsWith("Video Preview: active", Harness.Run("show Video Preview"));
        Harness.Run("click Remove Background Video Button");
        Assert.StartsWith("Video Preview: inactive", Harness.Run("show Video Preview"));
    }

    [Fact]
    public void AlignmentToolTakesFourMarkersThenMovesAndScalesTheScreen()
    {
        AddVideo(Start("Cam A"));
        // Cam A is selected, the video is chosen as background, and the alignment tool is opened.
        Harness.Run("wait 3.5", "click Webcam Info Button", "click Mirror Webcam Option(Clone)",
            "click Mirror Mimic Video Info Button", "click Video Alignment Button");
        string[] steps = { "top of the person in the webcam", "bottom of the person in the webcam", "top of the person in the background", "bottom of the person in the background" };
        string[] drags = { "500 500 500 700", "500 500 500 100", "500 500 600 600", "500 500 600 400" };
        for (int i = 0; i < 4; i++)
        {
            Assert.Contains(steps[i], Harness.Run("show Mark Confirm Dialogue/Message"));
            // The webcam alpha slider is at 1 for the two webcam markers and at 0 for the two
            // background markers.
            Assert.Contains(i < 2 ? "value=1 " : "value=0 ", Harness.Run("show Webcam Alpha Slider"));
            // Each marker is dragged from (500, 500); the webcam span of 700 - 100 = 600 over the
            // background span of 600 - 400 = 200 agrees with the scale of 3 checked below.
            Harness.Run("drag Alignment Marker " + drags[i], "click Mark Apply Button", "wait 0.1");
        }
        Assert.Contains("Alignment Marker: inactive", Harness.Run("show Alignment Marker"));
        string screen = Harness.Run("show Video Screen 1");
        Assert.Contains("rect=(-100, -100)", screen);
        Assert.Contains("pivot=(0.57, 0.5)", screen);
        Assert.Contains("scale=(3, 3, 1)", screen);
        // After the fourth marker the marker hides and the alignment button can be used again.
        Assert.Contains("interactable=True", Harness.Run("show Video Alignment Button"));
    }
}
