using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using Newtonsoft.Json;

public enum PlaybackType
{
    SingleScreen,
    MultiScreen
}

/// <summary>
/// The document saved as an .imk file: one mark collection per playlist item id, in playlist
/// order, with the music list and the playback type.
/// </summary>
[DataContract]
public class Intellimark
{
    public class MusicEntry
    {
        public string Path;
        public float Volume;
    }

    [DataMember] public string Name { get; private set; }
    [DataMember] List<MediaClip> markCollections;
    [DataMember] public List<MusicEntry> MusicList { get; set; }
    [DataMember] public PlaybackType playbackType { get; private set; }

    public Intellimark(string name, MediaClip[] markCollections, PlaybackType playbackType)
    {
        Name = name;
        this.markCollections = markCollections == null ? new List<MediaClip>() : new List<MediaClip>(markCollections);
        this.playbackType = playbackType;
        MusicList = new List<MusicEntry>();
    }

    /// <summary>
    /// The video's collection is created on its first mark; DurationSec follows the duration given.
    /// </summary>
    public TimelineTrigger AddMark(string filePath, int uniqueId, MarkType type, float startTime, float endTime, float duration, int repeatCount, float[] offsets, string text)
    {
        MediaClip collection = GetMarkCollection(uniqueId);
        if (collection == null)
        {
            collection = new MediaClip(Path.GetFileName(filePath), filePath, uniqueId);
            markCollections.Add(collection);
        }
        collection.DurationSec = duration;
        return collection.AddMark(type, startTime, endTime, true, repeatCount, offsets, text);
    }

    /// <summary>
    /// The listener goes to the video's marks of that type and, through the collection, to the ones
    /// added later.
    /// </summary>
    public void RegisterCallback(MarkType type, int uniqueId, MarkListener listener)
    {
        MediaClip collection = GetMarkCollection(uniqueId);
        if (collection != null)
        {
            collection.SetTargetForType(type, listener);
        }
    }

    /// <summary>
    /// Evaluates the marks of the given videos at time (seconds); kinds null means every kind.
    /// </summary>
    public void CheckForMarks(float time, int[] uniqueIds, MarkType[] kinds)
    {
        for (int i = 0; i < uniqueIds.Length; i++)
        {
            MediaClip collection = GetMarkCollection(uniqueIds[i]);
            if (collection != null)
            {
                collection.SeekToTime(time, kinds);
            }
        }
    }

    public void DeleteMark(TimelineTrigger mark)
    {
        foreach (MediaClip collection in markCollections)
        {
            if (Array.IndexOf(collection.GetMarks(), mark) >= 0)
            {
                collection.RemoveMark(mark);
                return;
            }
        }
    }

    /// <summary>
    /// Drops the collection of a removed playlist item.
    /// </summary>
    public void RemoveMarkById(int uniqueId)
    {
        markCollections.RemoveAll(c => c.UniqueID == uniqueId);
    }

    /// <summary>
    /// The playlist's move: "up" swaps the collection at index with the one before it, "down" with
    /// the one after it; moves at the ends are ignored.
    /// </summary>
    public void MoveMarkById(string direction, int index)
    {
        if (direction == "up" && index > 0)
        {
            MediaClip temp = markCollections[index];
            markCollections[index] = markCollections[index - 1];
            markCollections[index - 1] = temp;
        }
        if (direction == "down" && index < markCollections.Count - 1)
        {
            MediaClip temp = markCollections[index];
            markCollections[index] = markCollections[index + 1];
            markCollections[index + 1] = temp;
        }
    }

    public void SwapURL(int uniqueId, string path)
    {
        GetMarkCollection(uniqueId).SetFilePath(path);
    }

    public void UpdateVolumeForVideo(int uniqueId, float volume)
    {
        GetMarkCollection(uniqueId).SetVolume(volume);
    }

    /// <summary>
    /// A newly set video gets its (empty) collection, so the playlist and the collections keep the
    /// same order.
    /// </summary>
    public void SetCurrentVideo(string filePath, int uniqueId)
    {
        if (GetMarkCollection(uniqueId) == null)
        {
            markCollections.Add(new MediaClip(Path.GetFileName(filePath), filePath, uniqueId));
        }
    }

    /// <summary>
    /// A jump from time (seconds) to the end of the video, so playback goes on with the next video.
    /// </summary>
    public void AddJumpToNextVideo(int uniqueId, string time)
    {
        MediaClip collection = GetMarkCollection(uniqueId);
        collection.AddMark(MarkType.JumpForward, float.Parse(time, CultureInfo.InvariantCulture), collection.DurationSec);
    }

    public void SetMarkCollections(MediaClip[] collections)
    {
        markCollections = new List<MediaClip>(collections);
    }

    public MediaClip GetMarkCollection(int uniqueId)
    {
        return markCollections.Find(c => c.UniqueID == uniqueId);
    }

    public MediaClip[] GetMarkCollections()
    {
        return markCollections.ToArray();
    }

    public TimelineTrigger[] GetMarks(int uniqueId)
    {
        MediaClip collection = GetMarkCollection(uniqueId);
        return collection == null ? new TimelineTrigger[0] : collection.GetMarks();
    }

    /// <summary>
    /// Writes the document as JSON. rename makes the file's name the document's name (a save by
    /// the user, not the temp autosave).
    /// </summary>
    public void SaveAs(string path, bool rename)
    {
        if (rename)
        {
            Name = Path.GetFileName(path);
        }
        File.WriteAllText(path, JsonConvert.SerializeObject(this, Formatting.Indented));
    }

    public static void Load(string path, Action<Intellimark> onLoaded)
    {
        onLoaded(JsonConvert.DeserializeObject<Intellimark>(File.ReadAllText(path)));
    }
}
