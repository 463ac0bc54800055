/*
 * Hides the cursor after delay seconds of real time without mouse movement and shows it again on
 * the next frame the position changes.
 */
using UnityEngine;

public class CursorHider : MonoBehaviour {

    [SerializeField]
    private float delay = 5f;

    private float lastMoveTime;
    private Vector3 lastMousePosition;

    private void Update() {
        var mousePosition = Input.mousePosition;
        if (mousePosition != lastMousePosition) {
            lastMoveTime = Time.realtimeSinceStartup;
            if (!Cursor.visible) {
                Cursor.visible = true;
            }
        }
        lastMousePosition = mousePosition;
        if (Time.realtimeSinceStartup - lastMoveTime > delay && Cursor.visible) {
            Cursor.visible = false;
        }
    }

}
