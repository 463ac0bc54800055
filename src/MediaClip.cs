/*
 * Keeps a clip's timed triggers ("marks") together with its name, file path, id, duration, volume
 * and opacity, and serializes them through both DataContract and Json.NET attributes. Listeners
 * are tracked per mark type: SetTargetForType attaches a listener to the existing marks of that
 * type and remembers the first one, so AddMark can attach it to marks created later. SeekToTime
 * drives playback by passing a time to each mark's Evaluate, and it keeps the previous seek time
 * so it can tell a backward seek from a forward one. Equality and hashing both rest on file path,
 * name and id.
 */
using Hashing;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[DataContract]
public partial class MediaClip {
    [DataMember, DoNotRename] [JsonProperty("marks")] List<TimelineTrigger> marks;
    [DataMember, DoNotRename] [JsonProperty("DurationSec")] public float DurationSec;
    [DataMember] public string Name { get; private set; }
    [DataMember] public string FilePath { get; private set; }
    [DataMember] public int UniqueID { get; private set; }
    /// <summary>
    /// Write-only property: JSON under this key is routed into marks, so either key fills the same
    /// list.
    /// </summary>
    [JsonProperty("AAAAAAAAAAAAAAAcl")] List<TimelineTrigger> LegacyMarks { set { marks = value; } }
    /// <summary>
    /// Starts at 0, so the first seek to a negative time already counts as backward.
    /// </summary>
    float lastSeekTime;
    /// <summary>
    /// Write-only property: JSON under this key is routed into DurationSec.
    /// </summary>
    [JsonProperty("AAAAAAAAAAAAAAAAAAcy")] float LegacyDurationSec { set { DurationSec = value; } }
    [DataMember] public float Volume { get; private set; }
    [DataMember] public float Opacity { get; private set; }

    public MediaClip(string name, string filePath, int uniqueId, TimelineTrigger[] initialMarks = null) {
        // The listener dictionary is created here, so AddMark and SetTargetForType can use it
        // right after construction.
        marks = new List<TimelineTrigger>();
        targetsByType = new Dictionary<MarkType, MarkListener>();
        Name = name;
        FilePath = filePath;
        UniqueID = uniqueId;
        if (initialMarks != null) {
            // Copies the array's elements into a new list, so later changes to the caller's array
            // do not affect this clip.
            marks = new List<TimelineTrigger>(initialMarks);
        }
        Volume = 1f;
        Opacity = 1f;
    }

    /// <summary>
    /// The new mark gets a listener only when applyTarget is true and SetTargetForType has already
    /// recorded one for this type.
    /// </summary>
    public TimelineTrigger AddMark(MarkType type, float time, float length, bool applyTarget = true, int id = 0, float[] values = null, string text = null) {
        TimelineTrigger mark = new TimelineTrigger(type, time, length, id, false, 0, values, text);
        marks.Add(mark);
        if (applyTarget && targetsByType.ContainsKey(type)) {
            mark.AddListener(targetsByType[type]);
        }
        return mark;
    }

    public void RemoveMark(TimelineTrigger mark) {
        // Removes only the first entry that List.Remove matches and leaves that mark's listeners
        // attached.
        marks.Remove(mark);
    }

    public TimelineTrigger[] GetMarks() {
        // Returns a new array each call, so callers may reorder it freely, though the mark objects
        // are still shared.
        return marks.ToArray();
    }

    public void SetName(string name) {
        Name = name;
    }

    public void SetFilePath(string filePath) {
        FilePath = filePath;
    }

    public void SetUniqueId(int uniqueId) {
        UniqueID = uniqueId;
    }

    /// <summary>
    /// A listener is recorded only when a mark of this type already exists, and only the first
    /// listener per type is kept for later AddMark calls.
    /// </summary>
    public void SetTargetForType(MarkType type, MarkListener listener) {
        for (int i = 0; i < marks.Count; i++) {
            if (type == marks[i].Type) {
                marks[i].AddListener(listener);
                if (!targetsByType.ContainsKey(type)) {
                    targetsByType.Add(type, listener);
                }
            }
        }
    }

    /// <summary>
    /// Leaves any recorded listener in place, so marks added later still receive it.
    /// </summary>
    public void RemoveTargetForType(MarkType type, MarkListener listener) {
        for (int i = 0; i < marks.Count; i++) {
            if (type == marks[i].Type) {
                marks[i].RemoveListener(listener);
            }
        }
    }

    public void ResetMarksOfType(MarkType type) {
        for (int i = 0; i < marks.Count; i++) {
            if (type == marks[i].Type) {
                marks[i].ClearListeners();
            }
        }
    }

    public void ResetAllMarks() {
        for (int i = 0; i < marks.Count; i++) {
            marks[i].ClearListeners();
        }
    }

    /// <summary>
    /// A backward seek first sends negative infinity to marks of type ZoomToDefault or the default
    /// type, and to the latest mark at or before the new time unless it is an Annotation. Only then
    /// does every mark of the given types (all when none are given) receive the new time.
    /// </summary>
    public void SeekToTime(float time, MarkType[] types = null) {
        // With no filter, every MarkType value is evaluated.
        if (types == null) {
            types = (MarkType[])Enum.GetValues(typeof(MarkType));
        }
        // Example: marks at 2, 5 and 8, last seek 6, new time 4. The mark at 2 is the latest at or
        // before 4, so it first receives negative infinity, and then every mark of the listed
        // types receives 4.
        if (time < lastSeekTime) {
            float latestTime = float.NegativeInfinity;
            TimelineTrigger latest = null;
            for (int i = 0; i < marks.Count; i++) {
                if (marks[i].Type == MarkType.ZoomToDefault || marks[i].Type == default(MarkType)) {
                    marks[i].Evaluate(float.NegativeInfinity);
                }
                // The strict comparison keeps the earliest mark in list order when several share
                // the same time.
                if (marks[i].Time <= time && marks[i].Time > latestTime) {
                    latestTime = marks[i].Time;
                    latest = marks[i];
                }
            }
            if (latest != null && latest.Type != MarkType.Annotation) {
                latest.Evaluate(float.NegativeInfinity);
            }
        }
        for (int j = 0; j < marks.Count; j++) {
            // Linear lookup in types for each mark.
            if (Array.IndexOf(types, marks[j].Type) >= 0) {
                marks[j].Evaluate(time);
            }
        }
        // Recorded after evaluation, so the next call compares against this time.
        lastSeekTime = time;
    }

    /// <summary>
    /// MemberwiseClone is shallow, so the clone shares the marks list and listener dictionary with
    /// the original.
    /// </summary>
    public MediaClip Clone() {
        return (MediaClip)MemberwiseClone();
    }

    public override bool Equals(object obj) {
        if (obj == null) {
            return false;
        }
        MediaClip other = null;
        try {
            // Any object that is not a MediaClip makes the cast throw, and that is turned into
            // false.
            other = (MediaClip)obj;
        }
        catch (Exception) {
            return false;
        }
        if (other == null) {
            return false;
        }
        if (FilePath != other.FilePath) {
            return false;
        }
        if (Name != other.Name) {
            return false;
        }
        if (UniqueID != other.UniqueID) {
            return false;
        }
        // Marks must match in count and in order; Volume, Opacity and DurationSec play no part.
        if (other.marks.Count != marks.Count) {
            return false;
        }
        for (int i = 0; i < marks.Count; i++) {
            if (!marks[i].Equals(other.marks[i])) {
                return false;
            }
        }
        return true;
    }

    public void SetVolume(float volume) {
        // Clamps to the range 0 to 1, so 1.5 becomes 1 and -0.2 becomes 0; NaN fails both tests
        // and is stored as is.
        if (volume < 0f) {
            volume = 0f;
        }
        if (volume > 1f) {
            volume = 1f;
        }
        Volume = volume;
    }

    public void SetOpacity(float opacity) {
        if (opacity < 0f) {
            opacity = 0f;
        }
        if (opacity > 1f) {
            opacity = 1f;
        }
        Opacity = opacity;
    }

    public override int GetHashCode() {
        // Uses the same three fields that Equals checks, so clips that are equal also get equal
        // hashes.
        return HashCode.Combine(FilePath, Name, UniqueID);
    }

    public override string ToString() {
        string text = "marks ";
        if (marks == null) {
            text += "NULL\n";
        }
        else {
            // Example with two marks: "marks [2]", then one line per mark, then the FilePath and
            // Name lines.
            text = text + "[" + marks.Count.ToString() + "]\n";
            foreach (TimelineTrigger mark in marks) {
                text = text + mark.ToString() + "\n";
            }
        }
        text += string.Format("FilePath: {0}\nName: {1}", FilePath, Name);
        return text;
    }
}
