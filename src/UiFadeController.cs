/*
 * Fades a CanvasGroup's alpha between 0 and 1 over a set duration in a coroutine, switching
 * raycast blocking and interactivity along with it. FadeIn and FadeOut each stop running
 * coroutines before starting a new fade, so the latest call wins. When autoFadeOut is set, a
 * finished fade-in starts a timer coroutine that calls FadeOut after autoFadeOutTime seconds, and
 * ResetAutoFadeOutTimer restarts that wait.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class UiFadeController : MonoBehaviour
{
    [SerializeField]
    private float duration = 1f;
    [SerializeField]
    private bool startFadedOut = true;

    CanvasGroup canvasGroup;
    [SerializeField]
    bool debugMessages;

    private void OnValidate()
    {
        if (duration < 0f)
        {
            duration = 0f;
        }
    }
    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            Debug.LogError("Canvas group cannot be null - " + this.name);
            this.enabled = false;
            return;
        }
        canvasGroup.alpha = startFadedOut ? 0 : 1;
        canvasGroup.interactable = !startFadedOut;
        canvasGroup.blocksRaycasts = !startFadedOut;
    }

    public void PlatformFadeHandler()
    {
        if (Manager.platform == Manager.Platform.mac)
        {
            FadeIn();
        }
        else
        {
            FadeOut();
        }

    }

    public void FadeIn()
    {
        if (!this.enabled)
        {
            return;
        }
        this.StopAllCoroutines();
        StartCoroutine(FadeRoutine(true));
    }

    public void FadeOut()
    {
        // No fade-out starts while the exit tutorial button is active.
        if (!this.enabled || exitTutorialButton.IsActive())
        {
            return;
        }
        this.StopAllCoroutines();
        StartCoroutine(FadeRoutine(false));
    }

    readonly WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
    IEnumerator FadeRoutine(bool fadeIn)
    {
        // Fading from the current alpha lets an interrupted fade continue from where it stopped,
        // though it still takes the full duration.
        float alphaStart = canvasGroup.alpha;
        float alphaEnd = fadeIn ? 1 : 0;

        float timer = 0f;

        // Input is enabled at the start of a fade-in, but interactivity is only removed once a
        // fade-out finishes, while raycasts stop at once.
        canvasGroup.blocksRaycasts = fadeIn;
        if (fadeIn) canvasGroup.interactable = true;

        if (debugMessages) Debug.LogFormat("fadeIn: {0}  alphaStart: {1}  alphaEnd: {2}", fadeIn, alphaStart, alphaEnd);
        while (timer <= duration)
        {
            timer += Time.deltaTime;

            // With duration 1 fading out from 0.4, at timer 0.5 alpha is 0.2; a zero duration
            // gives t as infinity, which Lerp clamps to 1, so the fade completes in one frame.
            canvasGroup.alpha = Mathf.Lerp(alphaStart, alphaEnd, timer / duration);
            yield return waitForEndOfFrame;
        }

        if (debugMessages) Debug.LogFormat("Done");
        canvasGroup.alpha = alphaEnd;

        if (!fadeIn) canvasGroup.interactable = false;

        if (fadeIn && autoFadeOut)
        {
            autoFadeOutCoroutine = AutoFadeOutRoutine();
            StartCoroutine(autoFadeOutCoroutine);
        }
        else if (autoFadeOutCoroutine != null)
        {
            StopCoroutine(autoFadeOutCoroutine);
            autoFadeOutCoroutine = null;
        }
    }

    [SerializeField]
    bool autoFadeOut;
    [SerializeField]
    float autoFadeOutTime;
    float autoFadeOutTimer;
    IEnumerator autoFadeOutCoroutine;
    [SerializeField]
    private Button exitTutorialButton;

    IEnumerator AutoFadeOutRoutine()
    {
        autoFadeOutTimer = 0;
        while (autoFadeOutTimer <= autoFadeOutTime)
        {
            autoFadeOutTimer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        FadeOut();
    }

    public void ResetAutoFadeOutTimer()
    {
        autoFadeOutTimer = 0;
    }
}
