/*
 * Builds playlists from typed local paths, the file browser and web URLs, then checks the "Video
 * Playlist item(Clone)#n" objects and screen 1. Serve runs a local HttpListener whose background
 * loop answers every request with the bytes of one file, so a URL entry can be added from this
 * machine alone. StartWith clears ModalPanelLog.errorIsDetected on every start because the static
 * can outlive a test in one process. The tests cover adding, reordering, renaming, volume, removal
 * and the playlist position after a removal, the refusal of an unreachable URL, and when Apply is
 * enabled.
 */
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Xunit;

public class PlaylistTests
{
    // Serves one file from this machine; returns its URL.
    static string Serve(string file)
    {
        // The root ends with a slash, as HttpListener prefixes must.
        string root = "http://127.0.0.1:" + StandIns.StandInServers.FreePort() + "/";
        var listener = new HttpListener();
        listener.Prefixes.Add(root);
        listener.Start();
        // The loop never ends and the listener is never stopped; every request gets the whole
        // file, re-read each time, whatever path it names.
        Task.Run(async () =>
        {
            while (true)
            {
                HttpListenerContext context = await listener.GetContextAsync();
                context.Response.OutputStream.Write(File.ReadAllBytes(file));
                context.Response.Close();
            }
        });
        // The URL ends in the file's own name, so the entry is labelled from it (c for c.wav).
        return root + Path.GetFileName(file);
    }

    // Starts, agrees to the prompt and adds the files by typed path + Apply.
    static void StartWith(params string[] names)
    {
        Harness.Start();
        ModalPanelLog.errorIsDetected = false; // a static that a new process starts without (an earlier test may leave it set)
        Harness.Run("click Yes Button");
        foreach (string name in names)
            Harness.Run("type Local Address Input " + Harness.Wav(name + ".wav", 2), "click Apply Button");
        Harness.Run("wait 0.3");
    }

    /// <summary>
    /// As these tests use it, the clone number n is the entry's 1-based place in the playlist.
    /// </summary>
    static string Item(int n) => "Video Playlist item(Clone)#" + n;

    static string OnScreen() => Harness.Run("show Video Screen 1");

    [Fact]
    public void AddsTypedBrowsedAndUrlEntriesThenReordersRenamesSetsVolumeAndRemoves()
    {
        StartWith("a");
        // The browse is cancelled first; submitting b.wav through FileBrowser.Submit then fills
        // the local address input with a path under Harness.Data without adding it yet.
        Harness.Run("click Browse Button", "click Cancel Button", "call FileBrowser.Submit " + Harness.Wav("b.wav", 2), "wait 0.1");
        Assert.Contains(Harness.Data, Harness.Run("show Local Address Input"));
        // c is a 3 s WAV served over HTTP; the one-second wait gives the URL entry time to load.
        Harness.Run("click Apply Button", "click Web Video Button", "type URL Input Field " + Serve(Harness.Wav("c.wav", 3)), "click Apply Button", "wait 1");
        // An audio entry shows the waveform from its player's start (the frame grab replaces it 0.75 s after the first frame).
        Assert.Contains("texture=Waveform", Harness.Run("show " + Item(3) + "/Content/Thumbnail"));
        Assert.Contains("text=\"a\"", Harness.Run("show " + Item(1) + "/Label"));
        Assert.Contains("text=\"b\"", Harness.Run("show " + Item(2) + "/Label"));
        Assert.Contains("text=\"c\"", Harness.Run("show " + Item(3) + "/Label"));
        Assert.Contains("a.wav\"", OnScreen());

        // The playing entry a moves down to second place, so Previous plays b, now first.
        Harness.Run("rightclick " + Item(2), "click " + Item(2) + "/Options Panel/Move Up Button", "click Previous Video Button", "wait 0.3");
        Assert.Contains("text=\"b\"", Harness.Run("show " + Item(1) + "/Label"));
        Assert.Contains("b.wav\"", OnScreen());

        // Rename and the name field relabel the first entry Bee; its volume of 0.4 shows on screen
        // 1 because b is the clip playing.
        Harness.Run("click " + Item(1) + "/Options Panel/Rename Button", "type " + Item(1) + "/Options Panel/Name Field Bee",
            "set " + Item(1) + "/Options Panel/Volume Slider 0.4");
        Assert.Contains("text=\"Bee\"", Harness.Run("show " + Item(1) + "/Label"));
        Assert.Contains("volume=0.4", OnScreen());

        // Removing the playing first entry plays the next, a, which moves up to item 1.
        Harness.Run("click " + Item(1) + "/Options Panel/Remove Button", "wait 0.3");
        Assert.Contains("text=\"a\"", Harness.Run("show " + Item(1) + "/Label"));
        Assert.Contains("a.wav\"", OnScreen());
    }

    [Fact]
    public void AnUnreachableUrlIsRefusedAndAddsNoEntry()
    {
        StartWith();
        // A fresh free port has no listener, so the URL cannot be reached.
        Harness.Run("click Web Video Button", "type URL Input Field http://127.0.0.1:" + StandIns.StandInServers.FreePort() + "/gone.wav", "click Apply Button", "wait 1");
        Assert.Contains("This URL is not valid", Harness.Run("show Message Text"));
        // After the message is cancelled there is no playlist item and the URL field is empty.
        Harness.Run("click Cancel Button");
        Assert.Contains("error: no object", Harness.Run("show " + Item(1)));
        Assert.Contains("text=\"\"", Harness.Run("show URL Input Field"));
    }

    // Removing the playing entry plays the next (or, at the end, the one before); removing an
    // entry before the playing one keeps it playing and the position follows it.
    [Theory]
    [InlineData(2, 3, "b.wav", "a.wav")]
    [InlineData(2, 1, "c.wav", "b.wav")]
    [InlineData(1, 3, "b.wav", "a.wav")]
    public void RemovalKeepsThePlaylistPosition(int playing, int removed, string onScreen, string afterPrevious)
    {
        StartWith("a", "b", "c");
        // Rows traced: two Nexts play c; removing c, the last, plays b and Previous goes to a.
        // Playing c and removing a leaves b, c with c on screen, and Previous goes to b. One Next
        // plays b; removing c keeps b and Previous goes to a.
        for (int i = 0; i < playing; i++) Harness.Run("click Next Video Button", "wait 0.3");
        Harness.Run("rightclick " + Item(removed), "click " + Item(removed) + "/Options Panel/Remove Button", "wait 0.3");
        Assert.Contains(onScreen + "\"", OnScreen());
        Harness.Run("click Previous Video Button", "wait 0.3");
        Assert.Contains(afterPrevious + "\"", OnScreen());
    }

    [Theory]
    [InlineData(0.6f, "Full Volume Icon")]
    [InlineData(0.5f, "Half Volume Icon")]
    [InlineData(0.025f, "Mute Icon")]
    public void VolumeIconFollowsTheSlider(float volume, string icon)
    {
        StartWith("a");
        string options = Item(1) + "/Options Panel/";
        // Slider values: 0.6 gives the full icon, 0.5 the half icon and 0.025 the mute icon.
        Harness.Run("rightclick " + Item(1), "set " + options + "Volume Slider " + volume);
        // All three icons are read, so exactly the named one is active and the other two are
        // inactive.
        foreach (string each in new[] { "Full Volume Icon", "Half Volume Icon", "Mute Icon" })
            Assert.Contains(each + (each == icon ? ": active" : ": inactive"), Harness.Run("show " + options + each));
    }

    [Theory]
    [InlineData("", "", false)]
    [InlineData("", "http://media.example/a.wav", true)]
    public void ApplyIsEnabledOnlyWithAnAddress(string local, string url, bool enabled)
    {
        StartWith();
        if (local != "") Harness.Run("set Local Address Input " + local);
        if (url != "") Harness.Run("click Web Video Button", "set URL Input Field " + url);
        // The short wait comes before Apply's interactable state is read; with no address at all
        // it stays off, and a URL alone turns it on.
        Harness.Run("wait 0.1");
        Assert.Contains("interactable=" + enabled, Harness.Run("show Apply Button"));
    }
}
