/*
 * Switches between seven UI panels by moving them rather than activating them: each Show method
 * calls DeactivatePanels, which puts every panel at anchored y 850, and then places the requested
 * panel at the origin. ShowElementsPanelRaised instead moves only the elements panel to y 680 and
 * leaves the others where they are.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelActivationHandler : MonoBehaviour
{

    [SerializeField] GameObject filePanel, elementsPanel, registrationPanel, unsavedChangesPanel, openVideoPanel;
    [SerializeField] InputField localAddressInput, urlAddressInput;
    [SerializeField] GameObject imkSharePanel, inAppPurchasePanel;

    public void ShowFilePanel() {
        DeactivatePanels();
        filePanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0 , 0);
    }

    public void ShowElementsPanel() {
        DeactivatePanels();

        elementsPanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0 , 0);
    }

    public void ShowRegistrationPanel() {
        DeactivatePanels();

        registrationPanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0 , 0);
    }

    public void ShowUnsavedChangesPanel() {
        DeactivatePanels();

        unsavedChangesPanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0 , 0);
    }

    public void ShowOpenVideoPanel() {
        DeactivatePanels();

        openVideoPanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0 , 0);
    }

    public void ShowImkSharePanel() {
        DeactivatePanels();

        imkSharePanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0 , 0);
    }

    public void ShowInAppPurchasePanel() {
        DeactivatePanels();

        inAppPurchasePanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0 , 0);
    }

    public void ShowElementsPanelRaised() {
        elementsPanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 680 , 0);
    }

    public void DeactivatePanels() {
        // The panel at y 0 is the one being shown, so the two address fields are cleared only when
        // the open-video panel is being left. This test must run before the moves below, because
        // afterwards its y is 850. Example: with open video at 0, ShowFilePanel clears both fields
        // and then shows the file panel.
        if(openVideoPanel.GetComponent<RectTransform>().anchoredPosition3D.y == 0) {
            localAddressInput.text = null;
            urlAddressInput.text = null;
        }
        filePanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 850 , 0);
        elementsPanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 850 , 0);
        registrationPanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 850 , 0);
        unsavedChangesPanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 850 , 0);
        openVideoPanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 850 , 0);
        imkSharePanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 850 , 0);
        inAppPurchasePanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 850 , 0);
    }
}
