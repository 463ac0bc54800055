/*
 * Slides mainPanel's anchored x from where it is to toggledXPosition, or back to
 * tabletPanelStartingPt when already toggled, over animationDuration seconds, then flips isToggled
 * and fires the matching event. While one slide runs, _isAnimating makes further calls end at
 * once, so a second click cannot reverse it mid-way.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class RightPanelToggle : MonoBehaviour
{
    public RectTransform mainPanel;
    public float toggledXPosition;
    private bool isToggled;

    public float tabletPanelStartingPt = 500f;
    public float animationDuration = 0.25f;

    public UnityEvent onToggleOnEvent;
    public UnityEvent onToggleOffEvent;

    private bool _isAnimating;
    public void DoTransitionWrapper() {
        StartCoroutine(StartTransitionAnimation());
    }

    IEnumerator StartTransitionAnimation() {
        if (_isAnimating) {
            yield break;
        }
        _isAnimating = true;
        float finalXPosition = toggledXPosition;
        float origXPosition = mainPanel.anchoredPosition.x;

        if(isToggled) {
            finalXPosition = tabletPanelStartingPt;
        }

        float timer = 0;
        // Each frame x = Lerp(start, end, timer / animationDuration); with 0.25 s and 0.1 s
        // elapsed, the panel is 40% of the way.
        while (timer < animationDuration) {
            float x = Mathf.Lerp(origXPosition, finalXPosition, timer / animationDuration);
            Vector3 pos = mainPanel.anchoredPosition;
            pos.x = x;
            mainPanel.anchoredPosition = pos;
            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        //Enforce End Coordinates after transition is completed 
        Vector3 tempPos = mainPanel.anchoredPosition;
        tempPos.x = finalXPosition;
        mainPanel.anchoredPosition = tempPos;

        //Remember state and invoke local events
        isToggled = !isToggled;
        if (isToggled) {
            onToggleOnEvent.Invoke();
        } else {
            onToggleOffEvent.Invoke();
        }
        _isAnimating = false;
    }
}
