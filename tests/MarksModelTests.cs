// Marks model (issue 3): the first commit's mark rules through Intellimark, called as
// IntellimarkController calls it (AddMark, RegisterCallback, CheckForMarks, SaveAs, Load).
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

public class MarksModelTests
{
    static Intellimark Doc() => new Intellimark("tempfilename.imk", null, PlaybackType.SingleScreen);

    // What the listeners of one kind on one video receive, in order.
    static List<float> Listen(Intellimark doc, int id, MarkType kind)
    {
        var got = new List<float>();
        doc.RegisterCallback(kind, id, (value, offsets, text) => got.Add(value));
        return got;
    }

    // Playback ticks, as CheckMarkTriggers sends them while playing (all kinds).
    static void Play(Intellimark doc, int id, params float[] times)
    {
        foreach (float t in times) doc.CheckForMarks(t, new[] { id }, null);
    }

    [Fact]
    public void JumpFiresItsTargetOnceAndABackwardSeekRearmsIt()
    {
        var doc = Doc();
        doc.AddMark("a.wav", 1, MarkType.JumpForward, 2f, 8f, 20f, 0, null, null);
        var got = Listen(doc, 1, MarkType.JumpForward);

        Play(doc, 1, 1f, 2.5f, 3f, 8.1f, 9f);
        Assert.Equal(new[] { 8f }, got);
        Play(doc, 1, 1f, 2.5f);                 // seek back before the jump
        Play(doc, 1, 8.1f, 3f);                 // seek back into the jump's span
        Assert.Equal(new[] { 8f, 8f, 8f }, got);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(3)]
    public void LoopJumpsBackItsRepeatCountThenPlaysOnUntilASeekBeforeIt(int count)
    {
        var doc = Doc();
        // The controller passes endTime then startTime for loops: a loop from 2 s to 5 s.
        doc.AddMark("a.wav", 1, MarkType.Loop, 5f, 2f, 20f, count, null, null);
        var got = Listen(doc, 1, MarkType.Loop);

        Play(doc, 1, 1f);
        for (int pass = 0; pass < count; pass++) Play(doc, 1, 4.8f, 5.1f, 2.1f);
        Play(doc, 1, 4.8f, 5.1f, 6f);                   // the last pass plays on
        Assert.Equal(count, got.Count);
        Assert.All(got, v => Assert.Equal(2f, v));

        Play(doc, 1, 1f);
        for (int pass = 0; pass < count; pass++) Play(doc, 1, 4.8f, 5.1f, 2.1f);
        Assert.Equal(2 * count, got.Count);
    }

    [Fact]
    public void AnnotationReportsEnteringLeavingAndMovingBackInsideWithItsText()
    {
        var doc = Doc();
        doc.AddMark("a.wav", 1, MarkType.Annotation, 3f, 6f, 20f, 0, null, "{\"note\":\"hi\"}");
        var got = new List<float>();
        string text = null;
        doc.RegisterCallback(MarkType.Annotation, 1, (v, o, t) => { got.Add(v); text = t; });

        Play(doc, 1, 1f, 3.5f, 6.5f, 4f, 7f);
        Assert.Equal(new[] { 1f, -1f, 2f, -1f }, got);
        Assert.Equal("{\"note\":\"hi\"}", text);
    }

    [Fact]
    public void PausedChecksPassOnlyTheGivenKindsAndBackwardScrubsRearmSpeedAndCrop()
    {
        var doc = Doc();
        float[] crop = { 1f, 2f, 3f, 4f };
        doc.AddMark("a.wav", 1, MarkType.ZoomToDefault, 2f, -1f, 20f, 0, crop, null);
        doc.AddMark("a.wav", 1, MarkType.SimpleZoom, 2f, 1.5f, 20f, 0, null, null);
        doc.AddMark("a.wav", 1, MarkType.JumpForward, 3f, 8f, 20f, 0, null, null);
        doc.AddMark("b.wav", 2, MarkType.SimpleZoom, 1f, 0.5f, 20f, 0, null, null);
        float[] cropSeen = null;
        var zoom = new List<float>();
        doc.RegisterCallback(MarkType.ZoomToDefault, 1, (v, o, t) => { zoom.Add(v); cropSeen = o; });
        var speed = Listen(doc, 1, MarkType.SimpleZoom);
        var jump = Listen(doc, 1, MarkType.JumpForward);
        var other = Listen(doc, 2, MarkType.SimpleZoom);
        // A mark added after the listener still gets it.
        doc.AddMark("a.wav", 1, MarkType.SimpleZoom, 4f, 2f, 20f, 0, null, null);
        var paused = new[] { MarkType.ZoomToDefault };

        Play(doc, 1, 1f, 2.5f);
        foreach (float t in new[] { 3.5f, 4.5f, 1f, 2.5f }) doc.CheckForMarks(t, new[] { 1 }, paused);
        Assert.Equal(new[] { -1f, -1f }, zoom);         // the crop follows the paused scrub back
        Assert.Equal(crop, cropSeen);
        Assert.Equal(new[] { 1.5f }, speed);            // nothing else fired while paused
        Assert.Empty(jump);

        Play(doc, 1, 2.6f, 4.5f);                       // playing again: speed re-armed, then 2x
        Assert.Equal(new[] { 1.5f, 1.5f, 2f }, speed);
        Assert.Equal(new[] { 8f }, jump);
        Assert.Empty(other);
    }

    [Fact]
    public void SavedDocumentLoadsBackWithCollectionsMarksMusicAndVolumes()
    {
        var doc = Doc();
        doc.AddMark("/m/a.wav", 4, MarkType.Loop, 5f, 2f, 20f, 3, null, null);
        doc.AddMark("/m/a.wav", 4, MarkType.ZoomToDefault, 1f, -1f, 20f, 0, new[] { 1f, 2f, 3f, 4f }, null);
        doc.AddMark("/m/b.wav", 7, MarkType.Annotation, 3f, 6f, 12.5f, 0, null, "{\"a\":1}");
        doc.UpdateVolumeForVideo(4, 0.25f);
        doc.MusicList.Add(new Intellimark.MusicEntry { Path = "/m/song.wav", Volume = 0.5f });
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".imk");
        doc.SaveAs(path, true);

        Intellimark loaded = null;
        Intellimark.Load(path, d => loaded = d);

        Assert.Equal(Path.GetFileName(path), loaded.Name);
        Assert.Equal(PlaybackType.SingleScreen, loaded.playbackType);
        Assert.Equal(doc.GetMarkCollections(), loaded.GetMarkCollections());
        MediaClip a = loaded.GetMarkCollection(4), b = loaded.GetMarkCollection(7);
        Assert.Equal(new[] { 0.25f, 1f }, new[] { a.Volume, b.Volume });
        Assert.Equal(new[] { 20f, 12.5f }, new[] { a.DurationSec, b.DurationSec });
        Assert.Equal(new[] { 1f, 2f, 3f, 4f }, a.GetMarks()[1].Offsets);
        Assert.Equal("{\"a\":1}", b.GetMarks()[0].ExtraData);
        var music = Assert.Single(loaded.MusicList);
        Assert.Equal(("/m/song.wav", 0.5f), (music.Path, music.Volume));

        // The loaded marks still take listeners and fire.
        var got = Listen(loaded, 7, MarkType.Annotation);
        Play(loaded, 7, 1f, 3.5f, 6.5f);
        Assert.Equal(new[] { 1f, -1f }, got);
        File.Delete(path);
    }

    [Fact]
    public void FileWithNoCollectionsLoadsAsAnEmptyDocument()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".imk");
        Doc().SaveAs(path, false);

        Intellimark loaded = null;
        Intellimark.Load(path, d => loaded = d);

        Assert.Empty(loaded.GetMarkCollections());
        Assert.Empty(loaded.MusicList);
        Assert.Empty(loaded.GetMarks(1));
        File.Delete(path);
    }
}
