// Marks model (issue 3): the first commit's mark rules through Intellimark, called as
// IntellimarkController calls it (AddMark, RegisterCallback, CheckForMarks).
using System.Collections.Generic;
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
}
