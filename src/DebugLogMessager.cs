/*
 * Prints one serialized message to the Unity console once, from Awake or Start as mode selects, at
 * the chosen severity; an empty message prints nothing.
 */
using UnityEngine;

public partial class DebugLogMessager : MonoBehaviour {

    [SerializeField]
    private LogType messageType = LogType.Warning;
    [SerializeField]
    private string message = "The message to print.";

    private enum Mode { Awake, Start }
    [SerializeField]
    private Mode mode;
    
    private void Awake() {
        if (mode == Mode.Awake) {
            Log(messageType, message);
        }
    }

    private void Start() {
        if (mode == Mode.Start) {
            Log(messageType, message);
        }
    }

    private void Log(LogType logType, string value) {
        if (string.IsNullOrEmpty(value))
            return;

        // Only Warning, Log and Error print; Assert and Exception match no case and are ignored.
        switch (logType) {
            case LogType.Warning:
                Debug.LogWarning(value);
                break;
            case LogType.Log:
                Debug.Log(value);
                break;
            case LogType.Error:
                Debug.LogError(value);
                break;
        }
    }
}
