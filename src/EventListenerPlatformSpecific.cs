/*
 * An EventTrigger that runs its inspector-configured entries only on chosen runtime platforms.
 * Awake compares Application.platform with the platforms list once and disables the component when
 * none match. Every event override then forwards to the base EventTrigger handler only while the
 * component is enabled, so a disabled instance drops the event instead of dispatching its entries.
 * Because the check happens only in Awake, enabling the component again from other code resumes
 * forwarding on any platform.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventListenerPlatformSpecific : EventTrigger
{
    /// <summary>
    /// Platforms on which the trigger stays active; an empty array matches nothing and disables it
    /// everywhere.
    /// </summary>
    public RuntimePlatform[] platforms;

    private void Awake()
    {
        // Linear search stops at the first match; duplicate entries change nothing.
        var isForCurrentPlatform = false;
        for (int i = 0; i < platforms.Length; i++)
        {
            if (Application.platform == platforms[i])
            {
                isForCurrentPlatform = true;
                break;
            }
        }
        if (!isForCurrentPlatform)
        {
            // Disabling here, before the first event, is what every override below checks; for
            // example, platforms = {Android} running in the Windows player leaves enabled false.
            this.enabled = false;
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        // Same guard as every override below: base.OnX runs the entries registered for that event
        // type, so skipping it drops the event for this component.
        if (this.enabled)
        {
            base.OnBeginDrag(eventData);
        }
    }

    public override void OnCancel(BaseEventData eventData)
    {
        if (this.enabled)
        {
            base.OnCancel(eventData);
        }
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        if (this.enabled)
        {
            base.OnDeselect(eventData);
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (this.enabled)
        {
            base.OnDrag(eventData);
        }
    }

    public override void OnDrop(PointerEventData eventData)
    {
        if (this.enabled)
        {
            base.OnDrop(eventData);
        }
    }
    public override void OnEndDrag(PointerEventData eventData)
    {
        if (this.enabled)
        {
            base.OnEndDrag(eventData);
        }
    }
    public override void OnInitializePotentialDrag(PointerEventData eventData)
    {
        if (this.enabled)
        {
            base.OnInitializePotentialDrag(eventData);
        }
    }
    public override void OnMove(AxisEventData eventData)
    {
        if (this.enabled)
        {
            base.OnMove(eventData);
        }
    }
    public override void OnPointerClick(PointerEventData eventData)
    {
        if (this.enabled)
        {
            base.OnPointerClick(eventData);
        }
    }
    public override void OnPointerDown(PointerEventData eventData)
    {
        if (this.enabled)
        {
            base.OnPointerDown(eventData);
        }
    }
    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (this.enabled)
        {
            base.OnPointerEnter(eventData);
        }
    }
    public override void OnPointerExit(PointerEventData eventData)
    {
        if (this.enabled)
        {
            base.OnPointerExit(eventData);
        }
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        if (this.enabled)
        {
            base.OnPointerUp(eventData);
        }
    }
    public override void OnScroll(PointerEventData eventData)
    {
        if (this.enabled)
        {
            base.OnScroll(eventData);
        }
    }
    public override void OnSelect(BaseEventData eventData)
    {
        if (this.enabled)
        {
            base.OnSelect(eventData);
        }
    }
    public override void OnSubmit(BaseEventData eventData)
    {
        if (this.enabled)
        {
            base.OnSubmit(eventData);
        }
    }
    public override void OnUpdateSelected(BaseEventData eventData)
    {
        if (this.enabled)
        {
            base.OnUpdateSelected(eventData);
        }
    }
}
