/*
 * If the app starts fullscreen on any platform other than Android, switches to a 1024 by 768
 * window.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatformUISetupHandler : MonoBehaviour
{
    [SerializeField] private Image[] panelCloseButtonIcons;

    void Start()
    {
        if (Screen.fullScreen)
        {
            if(Application.platform != RuntimePlatform.Android)
            {
                // Set to desktop resolution
                Screen.SetResolution(1024, 768, false);
            }
        }
    }
}
