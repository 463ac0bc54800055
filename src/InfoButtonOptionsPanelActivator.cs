/*
 * Opens an options panel when the user right-clicks on desktop or holds for one second on Android,
 * but only while the video or mark info buttons panel is active. The IPointer handlers pass raw
 * events on to UnityEvents assigned in the Inspector, and the Detect methods can be reached
 * through those events. The handlers don't call them directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class InfoButtonOptionsPanelActivator : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] private GameObject videoInfoButtonsPanel;
    [SerializeField] private GameObject markInfoButtonsPanel;
    [SerializeField] private EventSystem eventSystem;
    [SerializeField] private GameObject mirrorMimicFunctionActivator;
    [SerializeField] private GameObject optionsPanel;

    [System.Serializable]
    public class UnityPointerEvent : UnityEvent<PointerEventData> { };
    public UnityPointerEvent onPointerClick;
    public UnityPointerEvent onPointerDown;
    public UnityPointerEvent onPointerUp;


    private void Awake()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Raises the drag threshold on Android so that a finger wobbling during the hold isn't
            // treated as a drag.
            eventSystem.pixelDragThreshold = 45;

        }

    }

    public void DetectRightClick(PointerEventData pointer)
    {
        // Desktop only. A right-click while neither panel is active does nothing.
        if (Application.platform != RuntimePlatform.Android)
        {
            if (pointer.button == PointerEventData.InputButton.Right)
            {

                if (this.videoInfoButtonsPanel.activeSelf)
                {
                    optionsPanel.SetActive(true);
                    return;
                }
                else if (this.markInfoButtonsPanel.activeSelf)
                {
                    optionsPanel.SetActive(true);
                    return;
                }
            }
        }
    }

    public void DetectPointerDown(PointerEventData pointer)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            StartCoroutine(WaitOneSecondToActivateOptionsPanel(pointer));
        }
    }

    public void DetectPointerUp(PointerEventData pointer)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Releasing before the one-second wait ends cancels the pending open. This stops every
            // coroutine on this component, including ones started by earlier presses.
            StopAllCoroutines();
        }
    }

    IEnumerator WaitOneSecondToActivateOptionsPanel(PointerEventData pointer)
    {
        yield return new WaitForSeconds(1.0f);

        // Panel state is checked after the wait, not at press time.
        if (this.videoInfoButtonsPanel.activeSelf)
        {
            // Set options panel active
            optionsPanel.SetActive(true);

        }
        else if (this.markInfoButtonsPanel.activeSelf)
        {
            // Set options panel active
            optionsPanel.SetActive(true);

        }

    }

    public void OnPointerClick(PointerEventData pointer)
    {
        this.onPointerClick.Invoke(pointer);
    }

    public void OnPointerDown(PointerEventData pointer)
    {
        this.onPointerDown.Invoke(pointer);
    }
    public void OnPointerUp(PointerEventData pointer)
    {
        this.onPointerUp.Invoke(pointer);
    }



}
