/*
 * Forwards pointer down, up and scroll events to inspector events and offers seek actions to wire
 * to them. Each seek moves every video by whole seconds from the current time of the longest
 * panel, measured in milliseconds. Holding a button starts a coroutine that repeats the step until
 * StopContinuousIncrement clears the shared pointerIsDown flag and stops the coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class IncrementalScrubHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IScrollHandler {

    [System.Serializable]
    public class UnityPointerEvent : UnityEvent<PointerEventData>
    {
    }

    public UnityPointerEvent onPointerDown;
    public UnityPointerEvent onPointerUp;
    public UnityPointerEvent onScroll;

    [SerializeField]
    private VideoPanelController videoPanelController;
    private bool pointerIsDown;
    private Coroutine continuousIncrement;

    public void OnPointerDown(PointerEventData eventData)
    {
        onPointerDown.Invoke(eventData);
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        onPointerUp.Invoke(eventData);
    }
    public void OnScroll(PointerEventData eventData)
    {
        onScroll.Invoke(eventData);
    }
    /// <summary>
    /// Seeks 1000 ms ahead of the longest video's position. Keeping the new time within the video's
    /// length is left to SeekAll.
    /// </summary>
    public void IncrementForwardOneSecond()
    {
        videoPanelController.SeekAll(videoPanelController.maxLengthVideoPanelHandler.GetCurrentTime() + 1000f);
    }
    public void IncrementBackwardOneSecond()
    {
        videoPanelController.SeekAll(videoPanelController.maxLengthVideoPanelHandler.GetCurrentTime() - 1000f);
    }
    public void StartContinuousIncrementForward()
    {
        // The handle is kept so that StopContinuousIncrement can end this run.
        continuousIncrement = StartCoroutine(IncrementContinuous("forward"));
    }
    public void StartContinuousIncrementBackward()
    {
        continuousIncrement = StartCoroutine(IncrementContinuous("backward"));
    }
    public void StopContinuousIncrement()
    {
        pointerIsDown = false;
        // The running loop is stopped, so a press again before its next step does not wake it.
        StopCoroutine(continuousIncrement);
    }
    /// <summary>
    /// Seeks one second per scroll unit; for example, a scrollDelta.y of -2 seeks back 2000 ms.
    /// </summary>
    public void IncrementScroll(PointerEventData eventData)
    {
        videoPanelController.SeekAll(videoPanelController.maxLengthVideoPanelHandler.GetCurrentTime() + 1000f * eventData.scrollDelta.y);
    }

    /// <summary>
    /// The first step comes only after 0.75 s, so a press released sooner seeks nothing here. The
    /// flag is checked again after each wait, so a release during the wait stops any further seek.
    /// </summary>
    IEnumerator IncrementContinuous(string direction)
    {
        pointerIsDown = true;
        while (pointerIsDown)
        {
            yield return new WaitForSeconds(.75f);
            if(direction == "forward" && pointerIsDown)
            {
                videoPanelController.SeekAll(videoPanelController.maxLengthVideoPanelHandler.GetCurrentTime() + 1000f);
            }
            if (direction == "backward" && pointerIsDown)
            {
                videoPanelController.SeekAll(videoPanelController.maxLengthVideoPanelHandler.GetCurrentTime() - 1000f);
            }
        }
    }
}
