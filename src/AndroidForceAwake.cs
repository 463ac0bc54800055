using UnityEngine;

public class AndroidForceAwake : MonoBehaviour {

    private void OnApplicationFocus(bool hasFocus) {
        // The sleep timeout only changes when eu.cjo(eu.a.oy) is true. -1 is Unity's
        // SleepTimeout.NeverSleep and -2 is SleepTimeout.SystemSetting.
        if (eu.cjo(eu.a.oy)) {
            if (hasFocus) {
                Screen.sleepTimeout = -1;
            }
            else {
                Screen.sleepTimeout = -2;
            }
        }
    }

}
