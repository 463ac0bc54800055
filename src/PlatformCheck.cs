using UnityEngine;

/// <summary>
/// Platform check used by AndroidForceAwake and WebCamDisplay: IsPlatform(Platform.oy) is true on Android.
/// </summary>
public static class PlatformCheck {
    public enum Platform { oy }

    public static bool IsPlatform(Platform platform) {
        return platform == Platform.oy && Application.platform == RuntimePlatform.Android;
    }
}
