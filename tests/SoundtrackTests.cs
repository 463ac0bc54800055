using Xunit;

public class SoundtrackTests
{
    // Starts with the videos a (3 s) and b (2 s), then adds the music tracks through Add Music Button and the file browser.
    static void StartWithMusic(float first, float second)
    {
        StartWithVideos();
        Harness.Run("click Add Music Button", "call FileBrowser.Submit " + Harness.Wav("m1.wav", first), "wait 0.5",
            "click Add Music Button", "call FileBrowser.Submit " + Harness.Wav("m2.wav", second), "wait 0.5");
    }

    static void StartWithVideos()
    {
        Harness.Start();
        Harness.Run("click Yes Button");
        Harness.Run("type Local Address Input " + Harness.Wav("a.wav", 3), "click Apply Button",
            "type Local Address Input " + Harness.Wav("b.wav", 2), "click Apply Button", "wait 0.3");
    }

    static string Music() => Harness.Run("show Music Player");

    // Before any video, Add Music, the seek slider and the mark buttons start as the code leaves them with no video.
    [Fact]
    public void AddMusicSeekAndMarkButtonsWaitForAVideo()
    {
        Harness.Start();
        Harness.Run("click Yes Button");
        Assert.Contains("not interactable", Harness.Run("click Add Music Button"));
        Assert.Contains("interactable=False", Harness.Run("show Seek Slider"));
        Assert.Contains("interactable=False", Harness.Run("show Jump Mark Button"));
        Harness.Run("type Local Address Input " + Harness.Wav("a.wav", 3), "click Apply Button", "wait 0.3");
        Assert.Contains("interactable=True", Harness.Run("show Add Music Button"));
    }

    static string Item(int n) => "Music Info Button(Clone)#" + n;

    [Fact]
    public void MusicAddedThroughTheBrowserPlaysAlongTheVideoList()
    {
        StartWithMusic(2, 4);
        Assert.Contains("text=\"m1\"", Harness.Run("show " + Item(1) + "/Label"));
        Assert.Contains("text=\"m2\"", Harness.Run("show " + Item(2) + "/Label"));

        // 0.5 s into b is 3.5 s along the list: 1.5 s into m2, after m1's 2 s.
        Harness.Run("click Next Video Button", "wait 0.3", "set Seek Slider 500");
        Assert.Contains("media=\"" + Harness.Data + "/m2.wav\" time=1500", Music());
        Assert.Contains("value=3500 (min 0, max 6000)", Harness.Run("show Audio Slider"));

        Harness.Run("click Play Pause Toggle", "wait 0.5");
        Assert.Contains("playing=True", Music());
        Harness.Run("click Play Pause Toggle");
        Assert.Contains("playing=False", Music());
    }

    // 1.5 s into b is 4.5 s along the list, past the music's 4 s: its last track waits just before its end.
    [Fact]
    public void APositionPastTheMusicsEndParksTheLastTrack()
    {
        StartWithMusic(2, 2);
        Harness.Run("click Next Video Button", "wait 0.3", "set Seek Slider 1500", "wait 0.1");
        Assert.Contains("media=\"" + Harness.Data + "/m2.wav\" time=1990 ", Music());
    }

    [Fact]
    public void ReorderingRemovingAndVolumesFollowTheTracks()
    {
        StartWithMusic(2, 4);
        Harness.Run("set Seek Slider 500", "wait 0.1");
        Assert.Contains("m1.wav\" time=500 duration=2000 playing=False volume=0.5", Music());

        // m2's volume is kept for it while m1 plays, and used once m2 moves up to the first place.
        Harness.Run("rightclick " + Item(2), "set " + Item(2) + "/Options Panel/Volume Slider 0.2");
        Assert.Contains("volume=0.5", Music());
        Harness.Run("click " + Item(2) + "/Options Panel/Move Up Button", "wait 0.1");
        Assert.Contains("text=\"m2\"", Harness.Run("show " + Item(1) + "/Label"));
        Assert.Contains("m2.wav\" time=500 duration=4000 playing=False volume=0.2", Music());

        Harness.Run("click " + Item(1) + "/Options Panel/Remove Button", "wait 0.1");
        Assert.Contains("m1.wav\" time=500 duration=2000 playing=False volume=0.5", Music());
        Assert.Contains("max 2000)", Harness.Run("show Audio Slider"));
    }

    // Tracks moved before their durations are read keep their places, and an unreadable track does not hold up the rest.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void DurationsReadLateOrNeverKeepTheTracksInPlace(bool unreadableFirst)
    {
        StartWithVideos();
        if (unreadableFirst)
        {
            string bad = System.IO.Path.Combine(Harness.Data, "bad.wav");
            System.IO.File.WriteAllText(bad, "not a sound");
            Harness.Run("click Add Music Button", "call FileBrowser.Submit " + bad);
        }
        Harness.Run("click Add Music Button", "call FileBrowser.Submit " + Harness.Wav("m1.wav", 2), "click Add Music Button", "call FileBrowser.Submit " + Harness.Wav("m2.wav", 4));
        if (!unreadableFirst) Harness.Run("rightclick " + Item(2), "click " + Item(2) + "/Options Panel/Move Up Button");
        Harness.Run("wait 1");
        Assert.Contains("max 6000)", Harness.Run("show Audio Slider"));
        if (!unreadableFirst) Assert.Contains("m2.wav\" time=500 ", Harness.Run("set Seek Slider 500", "wait 0.1", "show Music Player"));
    }
}
