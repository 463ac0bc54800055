/*
 * Relays pointer-exit events to an inspector event, only while this component is enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class PointerExitHandler : MonoBehaviour, IPointerExitHandler
{

    [System.Serializable]
    public class UnityPointerEvent : UnityEvent<PointerEventData>
    {
    }
    public UnityPointerEvent onUnhover;
    
    public void OnPointerExit(PointerEventData eventData)
    {
        if (enabled)
        {
            onUnhover.Invoke(eventData);
        }
    }
}
