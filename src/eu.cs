using UnityEngine;

/// <summary>
/// Platform check used by AndroidForceAwake and WebCamDisplay: cjo(a.oy) is true on Android.
/// </summary>
public static class eu {
    public enum a { oy }

    public static bool cjo(a platform) {
        return platform == a.oy && Application.platform == RuntimePlatform.Android;
    }
}
