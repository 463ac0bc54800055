/*
 * Keeps the screen awake while the app has focus and restores the system sleep timeout when focus
 * is lost, on the checked platform only.
 */
using UnityEngine;

public class AndroidForceAwake : MonoBehaviour {

    private void OnApplicationFocus(bool hasFocus) {
        // The sleep timeout only changes on Android.
        if (PlatformCheck.IsPlatform(PlatformCheck.Platform.oy)) {
            if (hasFocus) {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            }
            else {
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }
        }
    }

}
