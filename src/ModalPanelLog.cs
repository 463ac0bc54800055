/*
 * Turns logged errors and exceptions into popups: while it is enabled it listens to
 * Application.logMessageReceived, and HandleLog shows each matching message with iconImage in
 * ModalPanel's OK dialog, whose callback clears the shared errorIsDetected flag.
 */
using UnityEngine;

public class ModalPanelLog : MonoBehaviour
{
    public Sprite iconImage;

    [SerializeField] string[] ignoreList = new string[] { };
    
    public static bool errorIsDetected;

    void HandleLog(string logString, string stackTrace, LogType type) {
        if(ModalPanel.Instance != null) {
            // Case-insensitive substring match; for example, the entry "shader" suppresses "Shader
            // error".
            var containsIgnoreList = CheckIgnoreList(logString);
            if(containsIgnoreList) {
                return;
            }

            if(type == LogType.Exception || type == LogType.Error) {
                if(!MirrorMimicFunctionActivator.addingNewWebcam && !URLPlaylistEntryHandler.addingURLVideo) {
                    ModalPanel.Instance.ShowOkMessageWithIcon(logString, iconImage, () => { ModalPanelLog.errorIsDetected = false; });
                }
                // Set even when the popup is skipped because of the two static flags.
                errorIsDetected = true;
            }
        }
    }

    // Subscribed each time the component is enabled, as OnDisable unsubscribes.
    void OnEnable()
    {
        Application.logMessageReceived += HandleLog;
    }

	void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    bool CheckIgnoreList(string logString) {
        for(int i = 0; i < ignoreList.Length; ++i) {
            if(logString.ToLowerInvariant().Contains(ignoreList[i].ToLowerInvariant())) {
                return true;
            }
        }
        return false;
    }
}
