/*
 * Passes pointer-enter events to a UnityEvent set in the Inspector, but only when the running
 * platform is in platforms and the serialized enabled flag is true.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;


public class OnPointerEnterPlatformSpecific : MonoBehaviour, IPointerEnterHandler
{
    [SerializeField] private RuntimePlatform[] platforms;

    [Serializable]
    public class OnPointerEnterEvent : UnityEvent<PointerEventData> { };
    public OnPointerEnterEvent onPointerEnter;

    [SerializeField]
    private bool enabled = true;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (this.IsOnDestinationPlatform() && this.onPointerEnter != null && this.enabled)
        {
            this.onPointerEnter.Invoke(eventData);
        }
    }

    private bool IsOnDestinationPlatform()
    {
        // A linear scan. With an empty array no platform matches, so the event never fires.
        for (int i = 0; i < this.platforms.Length; i++)
        {
            if (Application.platform == this.platforms[i])
            {
                return true;
            }
        }
        return false;
    }

}
