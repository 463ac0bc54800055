using System.Collections.Generic;

public partial class MediaClip {
    /// <summary>
    /// The listener recorded per mark type by SetTargetForType; AddMark gives it to later marks.
    /// </summary>
    Dictionary<MarkType, MarkListener> targetsByType;
}
