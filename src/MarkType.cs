/// <summary>
/// The kinds of mark. The first kind is the default: with ZoomToDefault it is re-armed on every
/// backward seek (MediaClip.SeekToTime), so speed and crop come back after the controller resets
/// them.
/// </summary>
public enum MarkType
{
    SimpleZoom,
    VariableZoom,
    ZoomToDefault,
    JumpForward,
    Loop,
    Annotation
}
