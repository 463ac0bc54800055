/*
 * Shows and hides full-screen playback controls through a UiFadeController and routes clicks on
 * them to an inspector event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class FullscreenControlsFadeController : MonoBehaviour, IPointerClickHandler
{
    [System.Serializable]
    public class UnityPointerEvent : UnityEngine.Events.UnityEvent<PointerEventData> { }

    public  UnityPointerEvent onPointerClick;

    [SerializeField]
    private GameObject fullscreenContainer;
    [SerializeField]
    private UiFadeController uiFadeController;
    [SerializeField]
    private GameObject clickToShowPlaybackControls;

    private void Update()
    {
        // Any alpha other than exactly 1, whether hidden or mid-fade, lets
        // clickToShowPlaybackControls catch clicks; fully visible controls let clicks pass
        // through.
        if (fullscreenContainer.GetComponent<CanvasGroup>().alpha != 1)
        {
            clickToShowPlaybackControls.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
        else
        {
            clickToShowPlaybackControls.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }
    }
    public void HandlePlaybackControlsHover()
    {
        uiFadeController.FadeIn();
        // Each hover starts another loop; HandlePlaybackControlsStopHover stops them all, together
        // with any other coroutine on this behaviour.
        StartCoroutine(WaitThenHide());
    }

    public void HandlePlaybackControlsStopHover()
    {
        StopAllCoroutines();
    }

    IEnumerator WaitThenHide()
    {
        for (int i = 0; i < 2; i++)
        {
            yield return new WaitForSeconds(.5f);
            uiFadeController.FadeOut();
            // Undoes the increment, so the loop never ends and calls FadeOut every half second
            // until stopped.
            i--;
        }
    }


    public void MakePlaybackControlsVisible()
    {
        // Acts as a toggle: alpha 0 fades in, alpha 1 fades out, and a partial alpha snaps
        // straight to 1.
        if (fullscreenContainer.GetComponent<CanvasGroup>().alpha == 0)
        {
            uiFadeController.FadeIn();
        }
        else if (fullscreenContainer.GetComponent<CanvasGroup>().alpha == 1)
        {
            uiFadeController.FadeOut();
        }
        else
        {
            fullscreenContainer.GetComponent<CanvasGroup>().alpha = 1;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        onPointerClick.Invoke(eventData);
    }
}
