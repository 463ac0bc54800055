/*
 * Relays pointer presses on a buy button through a UnityEvent. Its listeners, such as
 * SetActiveButton, record the object under the pointer in a static field that is read when a
 * purchase starts.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Detects which buy button in the store is currently being pressed.
/// </summary>
public class VideoHOPStoreBuyButtonDetector : MonoBehaviour, IPointerDownHandler
{
    /// <summary>
    /// Stores the active buy button and sends information as a UnityEvent to VideoHOPStoreHandler.
    /// </summary>
    public void SetActiveButton(PointerEventData data)
    {
        activeButton = data.pointerCurrentRaycast.gameObject;
    }

    /// <summary>
    /// Stores which buy button pointer is on.
    /// </summary>
    public void OnPointerDown(PointerEventData data)
    {
        detectBuyButtons.Invoke(data);
    }

    [System.Serializable] public class UnityPointerEvent : UnityEvent<PointerEventData> { }
    public UnityPointerEvent detectBuyButtons; // Buy buttons UnityEvent.

    /// <summary>
    /// Static, so it holds the last press across all detectors.
    /// </summary>
    public static GameObject activeButton; // The active buy button in the store.
}
