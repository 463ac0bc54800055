using System.Runtime.Serialization;

/// <summary>
/// Listener of a mark: the value (or 1, 2, -1 in range mode), the offsets and the extra data.
/// </summary>
public delegate void MarkListener(float value, float[] offsets, string extraData);

public partial class TimelineTrigger
{
    [DataMember]
    public MarkType Type { get; private set; }
}
