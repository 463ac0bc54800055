/// <summary>
/// A span given by its start and its length, not an end.
/// </summary>
public struct Interval
{
    public float Start;
    public float Length;
}
