/*
 * Sets the target image's color to the selectable's normal or disabled color whenever its
 * interactable state changes, checked once per frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiImageInteractableMonitor : MonoBehaviour
{
    [SerializeField] Selectable selectable;
    [SerializeField] Image target;

    bool interactable;
    void Awake()
    {
        // Starts opposite to the real state, so the first Update counts as a change and paints the
        // color.
        interactable = !selectable.interactable;
    }

    // Update is called once per frame
    void Update()
    {
        if (selectable.interactable && !interactable)
        {
            target.color = selectable.colors.normalColor;
        }
        else if (!selectable.interactable && interactable)
        {
            target.color = selectable.colors.disabledColor;
        }
        interactable = selectable.interactable;
    }
}
