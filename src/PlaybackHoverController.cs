/*
 * Tests the mouse against a UI panel's world rectangle every frame and raises enter, exit and
 * per-frame hover events. pointerDidEnter remembers the previous result, so enter and exit fire
 * once per crossing while the hover event fires on every frame inside.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class PlaybackHoverController : MonoBehaviour 
{

    [SerializeField]
    private RectTransform uiPanel;

    [SerializeField]
    private Canvas canvas;

    [SerializeField]
    private UnityEvent onPointerEnter;

    [SerializeField]
    private UnityEvent onPointerExit;

    [SerializeField]
    private UnityEvent whileMouseHover;

    private bool pointerDidEnter;
    
    [SerializeField]
    private RectTransform[] blockingRects;

    // Update is called once per frame
    void Update() 
    {
        if (uiPanel == null) return;
        // Converts the mouse position to world space at the main camera's near clip plane, so the
        // test lines up with panels whose world corners that camera sees. It needs a camera tagged
        // MainCamera.
        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane));
        Debug.Log(mousePosition);
        bool hitSelf = IsWithinRect(uiPanel, mousePosition);

        if (hitSelf)
        {
            if(!pointerDidEnter)
            {
                Debug.Log("Did Enter: " + mousePosition.ToString());
                pointerDidEnter = true;
                onPointerEnter.Invoke();
            }
            Debug.Log("Is Hovering: " + mousePosition.ToString());
            whileMouseHover.Invoke();
        }
        else if (!hitSelf && pointerDidEnter)
        {
            pointerDidEnter = false;
            Debug.Log("Did Exit: " + mousePosition.ToString());
            onPointerExit.Invoke();
        }
    }

    /// <summary>
    /// Uses corners 0 and 2, which GetWorldCorners gives as bottom-left and top-right. The
    /// comparisons are strict, so a point exactly on an edge counts as outside, and a rotated panel
    /// is tested by the axis-aligned span between those two corners.
    /// </summary>
    bool IsWithinRect(RectTransform rectTransform, Vector2 point)
    {
        Vector3[] worldCorners = new Vector3[4];
        rectTransform.GetWorldCorners(worldCorners);

        if (worldCorners[0].x < point.x && point.x < worldCorners[2].x &&
            worldCorners[0].y < point.y && point.y < worldCorners[2].y)
        {
            return true;
        }
        return false;
    }
}
