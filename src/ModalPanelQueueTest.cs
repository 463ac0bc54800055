/*
 * Exercises ModalPanel's queue by firing ten Show calls at once: unless a dialog is already open,
 * Test 1 appears and the other nine wait in actionList, each one shown after the previous one
 * closes. Test 1 closes itself after its timer; the others need a button click.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModalPanelQueueTest : MonoBehaviour
{
    private Sprite sprite;

    public void RunTests() {
        ModalPanel.Instance.ShowMessage("Test 1");
        // The OK button is the Cancel button relabelled "Test 2 OK"; closing the dialog puts its
        // label back to "Cancel".
        ModalPanel.Instance.ShowOkMessage("Test 2", () => { 
            Debug.Log("CancelEvent"); 
        }, "Test 2 OK");
        ModalPanel.Instance.ShowYesNo("Test 3", () => { 
            Debug.Log("Yes Event"); 
        }, () => { 
            Debug.Log("No Event");
        });
        ModalPanel.Instance.ShowOkMessageWithIcon("Test 4", sprite, () => { 
            Debug.Log("Cancel Event"); 
        }, "Test 4 OK");
        ModalPanel.Instance.ShowYesNoWithIcon("Test 5", sprite, () => { 
            Debug.Log("Yes Event"); 
        }, () => { 
            Debug.Log("No Event");
        });
        ModalPanel.Instance.ShowYesNoCancel("Test 6", () => { 
            Debug.Log("Yes Event"); 
        }, () => {
            Debug.Log("No Event");
        }, () => { 
            Debug.Log("Cancel Event");
        });
        ModalPanel.Instance.ShowYesNoCancelWithIcon("Test 7", sprite, () => { 
            Debug.Log("Yes Event"); 
        }, () => {
            Debug.Log("No Event");
        }, () => { 
            Debug.Log("Cancel Event"); 
        });
        ModalPanel.Instance.ShowYesNoWithLabels("Test 8", () => { 
            Debug.Log("Yes Event"); 
        }, () => {
            Debug.Log("No Event"); 
        }, "YesText", "NoText");
        ModalPanel.Instance.ShowYesNoCancelWithCancelLabel("Test 9", () => { 
            Debug.Log("Yes Event");
        }, () => {
            Debug.Log("No Event"); 
        }, () => { 
            Debug.Log("Cancel Event"); 
        }, "Cancel Text");
        // Test 10's Yes button only logs; the dialog and the queue finish only when No is clicked.
        ModalPanel.Instance.ShowYesNoWithLabelsAndFlag("Test 10", () => { 
            Debug.Log("Yes Event");
        }, () => {
            Debug.Log("No Event"); 
        }, "YesText", "NoText", true);
    }

    // Update is called once per frame
    void Update()
    {}
}
