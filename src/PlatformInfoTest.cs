/*
 * At start, logs whether GetPlatformMain reports the platform as touch mode and as cursor mode.
 */
using UnityEngine;

public class PlatformInfoTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Debug.LogFormat("IsMobile? {0}    IsStandalone: {1}", VideoHopBaseApplication.GetPlatformMain(VideoHopBaseApplication.UIMode.Touch), VideoHopBaseApplication.GetPlatformMain(VideoHopBaseApplication.UIMode.Cursor));
    }
}
