/*
 * Cross-fades two images when the attached Toggle's value changes: the on image to full alpha and
 * the off image to zero, or the reverse, over duration seconds ignoring time scale.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class UiToggleSpriteSwitcher : MonoBehaviour
{
    [SerializeField] Image onImage;
    [SerializeField] Image offImage;
    [SerializeField]
    float duration = 0.1f;

    Toggle toggle;

    private void OnValidate()
    {
        if (duration < 0f)
        {
            duration = 0f;
        }
    }
    void Awake()
    {
        toggle = GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(OnToggleValueChanged);
        // Turning off the Toggle's own transition leaves the visual change to these two images.
        toggle.toggleTransition = Toggle.ToggleTransition.None;
    }

    public void OnToggleValueChanged(bool state)
    {
        Debug.Log("OnToggleValueChanged to: " + state);
        onImage.CrossFadeAlpha(state ? 1 : 0, duration, true);
        offImage.CrossFadeAlpha(state ? 0 : 1, duration, true);
    }

}
