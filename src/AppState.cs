using UnityEngine;

/// <summary>
/// States of the running application that any script can ask about.
/// </summary>
public static class AppState
{
    public enum State
    {
        MouseInsideScreen
    }

    public static bool GetState(State state)
    {
        Vector3 mousePosition = Input.mousePosition;
        return mousePosition.x >= 0 && mousePosition.y >= 0 && mousePosition.x <= Screen.width && mousePosition.y <= Screen.height;
    }
}
