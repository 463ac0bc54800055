/*
 * Forwards the start of a drag on this UI element to the inspector-assigned onBegineDrag event,
 * logging each one.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DrawerHandlerSwipeController : MonoBehaviour, IBeginDragHandler
{
    [System.Serializable]
    class PEDEvent : UnityEngine.Events.UnityEvent<PointerEventData> { }

    [SerializeField]
    private PEDEvent onBegineDrag;
    public void OnBeginDrag(PointerEventData eventData)
    {
        Debug.Log("BeginDrag");
        onBegineDrag.Invoke(eventData);
    }
}
