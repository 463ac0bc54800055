// The build's variant and platform, set once here: this build is the desktop player (built-in
// render pipeline line of the engine, cursor input, not a mac).

/// <summary>
/// The engine line the build is made with. URPOnwards is the line with the Universal Render
/// Pipeline; this build is the built-in pipeline line, with the set-up wizard and registration.
/// </summary>
public sealed class UnityUsed
{
    public static readonly UnityUsed BuiltIn = new UnityUsed();
    public static readonly UnityUsed URPOnwards = new UnityUsed();
    public static readonly UnityUsed Current = BuiltIn;

    public static new bool Equals(object used)
    {
        return Current == used;
    }
}

/// <summary>
/// The desktop platform the build is made for.
/// </summary>
public static class Manager
{
    public enum Platform
    {
        mac,
        linux
    }

    public static readonly Platform platform = Platform.linux;
}

/// <summary>
/// The main way the user points: touch on mobile, a cursor on desktop.
/// </summary>
public static class VideoHopBaseApplication
{
    public enum UIMode
    {
        Touch,
        Cursor
    }

    public static readonly UIMode uiMode = UIMode.Cursor;

    public static bool GetPlatformMain(UIMode mode)
    {
        return uiMode == mode;
    }
}
