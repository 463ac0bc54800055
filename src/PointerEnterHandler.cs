/*
 * Relays pointer-enter events to an inspector event, only while this component is enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class PointerEnterHandler : MonoBehaviour, IPointerEnterHandler
{
    [System.Serializable]
    public class UnityPointerEvent : UnityEvent<PointerEventData>
    {
    }
    public UnityPointerEvent onHover;
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (enabled)
        {
            onHover.Invoke(eventData);
        }
    }
}
