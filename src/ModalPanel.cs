/*
 * Shows one modal dialog at a time through a single scene-wide ModalPanel, reusing the same
 * message text, icon and Yes/No/Cancel buttons for every kind of dialog. Each Show method first
 * checks ContainerObject: if it is already active, the call is wrapped in a closure and appended
 * to actionList instead of being displayed. Otherwise it clears and rewires the button listeners
 * so that each shown button runs the caller's callback and then CloseAndShowNext. CloseAndShowNext
 * hides the container, resets labels and sizes, and replays the oldest queued call. ShowMessage
 * has no buttons and closes itself through a timed coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ModalPanel : MonoBehaviour {
    public Text MessageText;
    public Image IconImage;
    public Button YesButton, NoButton, CancelButton;
    public GameObject WindowObject;
    public GameObject ContainerObject;

    /// <summary>
    /// Queue of deferred Show calls, oldest first, each closure keeping its original arguments.
    /// Example: ShowMessage("A") and then ShowYesNo("B") while A is up queues B; when A's timer
    /// calls CloseAndShowNext, the B closure runs and displays B.
    /// </summary>
    List<UnityAction> actionList = new List<UnityAction>();

    public Vector2 HiddenPosition;

    private static ModalPanel modalPanel;

    public static ModalPanel Instance {
        get {
            // Unity's bool conversion of an Object is false both for null and for destroyed
            // objects, so the scene is searched again if the cached panel was destroyed. If no
            // panel is found, an error is logged and null is returned, so callers must handle
            // null.
            if(!modalPanel) {
                modalPanel = FindObjectOfType(typeof(ModalPanel)) as ModalPanel;
                if(!modalPanel) {
                    Debug.LogError("There needs to be one active ModalPanel script on a GameObject in your scene.");
                }
            }

            return modalPanel;
        }
    }

    /// <summary>
    /// A component that is not the one Instance resolves to removes itself. The GameObject is then
    /// deactivated and, if it has a RectTransform, moved to HiddenPosition, so the panel starts
    /// hidden.
    /// </summary>
    void Awake() {
        if(Instance != this) {
            Destroy(this);
        }
        gameObject.SetActive(false);
        RectTransform rectTransform = GetComponent<RectTransform>();
        if(rectTransform) {
            rectTransform.anchoredPosition = HiddenPosition;
        }
    }
    
    /// <summary>
    /// Moves the panel to the end of its parent's child list each time it is enabled, so it draws
    /// over its sibling UI.
    /// </summary>
    void OnEnable() {
        transform.SetAsLastSibling();
    }

    /// <summary>
    /// Sets the window and message area to height 300 and keeps their widths; CloseAndShowNext puts
    /// both back to 200. No button is shown, so HideDelayRoutine dismisses the dialog after about
    /// four seconds.
    /// </summary>
    public void ShowMessage(string message) {
        // A dialog is already open, so this call is queued with its argument and returns, and
        // CloseAndShowNext replays it later. Every Show method below opens with the same check.
        if(ContainerObject.activeSelf) {
            actionList.Add(() => { ShowMessage(message); } );
            return;
        }

        MessageText.text = message;
        WindowObject.GetComponent<RectTransform>().sizeDelta = new Vector2(WindowObject.GetComponent<RectTransform>().sizeDelta.x, 300);
        MessageText.GetComponent<RectTransform>().sizeDelta = new Vector2(MessageText.GetComponent<RectTransform>().sizeDelta.x, 300);
        IconImage.gameObject.SetActive(false);
        YesButton.gameObject.SetActive(false);
        NoButton.gameObject.SetActive(false);
        CancelButton.gameObject.SetActive(false);
        ContainerObject.SetActive(true);
        StartCoroutine(HideDelayRoutine());
    }

    

    // A messzsages but with 1 other buttons with events and txt 
    public void ShowOkMessage(string message, UnityAction okEvent, string okStr = "OK") {
        if(ContainerObject.activeSelf) {
            actionList.Add(() => { ShowOkMessage(message, okEvent, okStr ); } );
            return;
        }

        // The Cancel button serves as the single OK button. Its label is found with
        // includeInactive true because the button can still be inactive at this point;
        // CloseAndShowNext resets the label to "Cancel".
        CancelButton.GetComponentInChildren<Text>(true).text = okStr;
        ContainerObject.SetActive(true);
        
        // Every dialog reuses the same buttons, so runtime listeners left by the previous dialog
        // are cleared first; otherwise a click would also fire older callbacks. okEvent is added
        // before CloseAndShowNext, so it runs before any queued dialog appears.
        CancelButton.onClick.RemoveAllListeners();
        if(okEvent != null) {
            CancelButton.onClick.AddListener(okEvent);
        }
        CancelButton.onClick.AddListener(CloseAndShowNext);
        
        MessageText.text = message;
        IconImage.gameObject.SetActive(false);
        YesButton.gameObject.SetActive(false);
        NoButton.gameObject.SetActive(false);
        CancelButton.gameObject.SetActive(true);
        CancelButton.enabled = true;
    }
    
    // A messzsages but with 1 buttons with events, image and txt 
    public void ShowOkMessageWithIcon(string message, Sprite icon, UnityAction okEvent, string okStr = "OK") {
        if(ContainerObject.activeSelf) {
            actionList.Add(() => { ShowOkMessageWithIcon(message, icon, okEvent, okStr ); } );
            return;
        }
        
        CancelButton.GetComponentInChildren<Text>(true).text = okStr;
        ContainerObject.SetActive(true);
        
        CancelButton.onClick.RemoveAllListeners();
        if(okEvent != null) {
            CancelButton.onClick.AddListener(okEvent);
        }
        CancelButton.onClick.AddListener(CloseAndShowNext);
        
        MessageText.text = message;
        IconImage.sprite = icon;
        IconImage.gameObject.SetActive(true);
        YesButton.gameObject.SetActive(false);
        NoButton.gameObject.SetActive(false);
        CancelButton.gameObject.SetActive(true);
    }

    // A message with 2 buttons with events
    public void ShowYesNo(string message, UnityAction yesEvent, UnityAction noEvent) {
        if(ContainerObject.activeSelf) {
            actionList.Add(() => { ShowYesNo(message, yesEvent, noEvent); } );
            return;
        }
        ContainerObject.SetActive(true);

        // Yes and No each run the caller's callback and then CloseAndShowNext, so either answer
        // closes the dialog and advances the queue.
        YesButton.onClick.RemoveAllListeners();
        if(yesEvent != null) {
            YesButton.onClick.AddListener(yesEvent);
        }
        YesButton.onClick.AddListener(CloseAndShowNext);

        NoButton.onClick.RemoveAllListeners();
        NoButton.onClick.AddListener(noEvent);
        NoButton.onClick.AddListener(CloseAndShowNext);

        MessageText.text = message;
        IconImage.gameObject.SetActive(false);
        YesButton.gameObject.SetActive(true);
        NoButton.gameObject.SetActive(true);
        CancelButton.gameObject.SetActive(false);

    }

    // A message with 2 buttons with events and changed button txt
    public void ShowYesNoWithLabels(string message, UnityAction yesEvent, UnityAction noEvent, string yesStr, string noStr) {
        if(ContainerObject.activeSelf) {
            actionList.Add(() => { ShowYesNoWithLabels(message, yesEvent, noEvent, yesStr, noStr); } );
            return;
        }
        ContainerObject.SetActive(true);

        YesButton.onClick.RemoveAllListeners();
        if(yesEvent != null) {
            YesButton.onClick.AddListener(yesEvent);
        }
        YesButton.onClick.AddListener(CloseAndShowNext);

        NoButton.onClick.RemoveAllListeners();
        if(noEvent != null) {
            NoButton.onClick.AddListener(noEvent);
        }
        NoButton.onClick.AddListener(CloseAndShowNext);

        MessageText.text = message;
        IconImage.gameObject.SetActive(false);
        YesButton.gameObject.SetActive(true);
        NoButton.gameObject.SetActive(true);
        CancelButton.gameObject.SetActive(false);

        // Custom labels are written after the buttons are activated; CloseAndShowNext restores
        // "Yes" and "No", so later dialogs that pass no labels show the defaults.
        YesButton.GetComponentInChildren<Text>(true).text = yesStr;
        NoButton.GetComponentInChildren<Text>(true).text = noStr;
    }

    // A message with 2 buttons with events and changed button txt, the yes button does not close the popup
    public void ShowYesNoWithLabelsAndFlag(string message, UnityAction yesEvent, UnityAction noEvent, string yesStr, string noStr, bool flag) {
        if(ContainerObject.activeSelf) {
            actionList.Add(() => { ShowYesNoWithLabelsAndFlag(message, yesEvent, noEvent, yesStr, noStr, flag); } );
            return;
        }
        ContainerObject.SetActive(true);

        // Yes gets only yesEvent and no CloseAndShowNext, so clicking it leaves the dialog open
        // and queued calls keep waiting; only No, or a CloseAndShowNext call from elsewhere, moves
        // the queue on.
        YesButton.onClick.RemoveAllListeners();
        if(yesEvent != null) {
            YesButton.onClick.AddListener(yesEvent);
        }

        NoButton.onClick.RemoveAllListeners();
        if(noEvent != null) {
            NoButton.onClick.AddListener(noEvent);
        }
        NoButton.onClick.AddListener(CloseAndShowNext);

        MessageText.text = message;
        IconImage.gameObject.SetActive(false);
        YesButton.gameObject.SetActive(true);
        NoButton.gameObject.SetActive(true);
        CancelButton.gameObject.SetActive(false);

        YesButton.GetComponentInChildren<Text>(true).text = yesStr;
        NoButton.GetComponentInChildren<Text>(true).text = noStr;
    }

    // displays an image and a message with 2 buttons with events
    public void ShowYesNoWithIcon(string message, Sprite icon, UnityAction yesEvent, UnityAction noEvent) {
        if(ContainerObject.activeSelf) {
            actionList.Add(() => { ShowYesNoWithIcon(message, icon, yesEvent, noEvent); } );
            return;
        }
        ContainerObject.SetActive(true);

        YesButton.onClick.RemoveAllListeners();
        YesButton.onClick.AddListener(yesEvent);
        YesButton.onClick.AddListener(CloseAndShowNext);

        NoButton.onClick.RemoveAllListeners();
        NoButton.onClick.AddListener(noEvent);
        NoButton.onClick.AddListener(CloseAndShowNext);

        MessageText.text = message;
        IconImage.sprite = icon;
        IconImage.gameObject.SetActive(true);
        YesButton.gameObject.SetActive(true);
        NoButton.gameObject.SetActive(true);
        CancelButton.gameObject.SetActive(false);

    }


    //cancel button event
	public void ShowYesNoCancel(string message, UnityAction yesEvent, UnityAction noEvent, UnityAction cancelEvent) {
        if(ContainerObject.activeSelf) {
            actionList.Add(() => { ShowYesNoCancel(message, yesEvent, noEvent, cancelEvent); } );
            return;
        }
        ContainerObject.SetActive(true);

        YesButton.onClick.RemoveAllListeners();
        YesButton.onClick.AddListener(yesEvent);
        YesButton.onClick.AddListener(CloseAndShowNext);

        NoButton.onClick.RemoveAllListeners();
        NoButton.onClick.AddListener(noEvent);
        NoButton.onClick.AddListener(CloseAndShowNext);

        // Cancel gets its own callback here and, like Yes and No, closes the dialog and advances
        // the queue.
        CancelButton.onClick.RemoveAllListeners();
        CancelButton.onClick.AddListener(cancelEvent);
        CancelButton.onClick.AddListener(CloseAndShowNext);

        MessageText.text = message;
        IconImage.gameObject.SetActive(false);
        YesButton.gameObject.SetActive(true);
        NoButton.gameObject.SetActive(true);
        CancelButton.gameObject.SetActive(true);
	}

    //with cancel button event changed txt
	public void ShowYesNoCancelWithCancelLabel(string message, UnityAction yesEvent, UnityAction noEvent, UnityAction cancelEvent, string cancelStr) {
        if(ContainerObject.activeSelf) {
            actionList.Add(() => { ShowYesNoCancelWithCancelLabel(message, yesEvent, noEvent, cancelEvent, cancelStr); } );
            return;
        }
        ContainerObject.SetActive(true);

        YesButton.onClick.RemoveAllListeners();
        YesButton.onClick.AddListener(yesEvent);
        YesButton.onClick.AddListener(CloseAndShowNext);

        NoButton.onClick.RemoveAllListeners();
        NoButton.onClick.AddListener(noEvent);
        NoButton.onClick.AddListener(CloseAndShowNext);

        CancelButton.onClick.RemoveAllListeners();
        CancelButton.onClick.AddListener(cancelEvent);
        CancelButton.onClick.AddListener(CloseAndShowNext);

        MessageText.text = message;
        IconImage.gameObject.SetActive(false);
        YesButton.gameObject.SetActive(true);
        NoButton.gameObject.SetActive(true);
        CancelButton.gameObject.SetActive(true);

        // Only Cancel gets custom text; Yes and No keep their current labels.
        CancelButton.GetComponentInChildren<Text>(true).text = cancelStr;
	}

    // image and cancel event
	public void ShowYesNoCancelWithIcon(string message, Sprite icon, UnityAction yesEvent, UnityAction noEvent, UnityAction cancelEvent) {
        if(ContainerObject.activeSelf) {
            actionList.Add(() => { ShowYesNoCancelWithIcon(message, icon, yesEvent, noEvent, cancelEvent); } );
            return;
        }
        ContainerObject.SetActive(true);

        YesButton.onClick.RemoveAllListeners();
        YesButton.onClick.AddListener(yesEvent);
        YesButton.onClick.AddListener(CloseAndShowNext);

        NoButton.onClick.RemoveAllListeners();
        NoButton.onClick.AddListener(noEvent);
        NoButton.onClick.AddListener(CloseAndShowNext);

        CancelButton.onClick.RemoveAllListeners();
        CancelButton.onClick.AddListener(cancelEvent);
        CancelButton.onClick.AddListener(CloseAndShowNext);

        MessageText.text = message;
        IconImage.sprite = icon;
        IconImage.gameObject.SetActive(true);
        YesButton.gameObject.SetActive(true);
        NoButton.gameObject.SetActive(true);
        CancelButton.gameObject.SetActive(true);
	}

    //ok button to close popup
    public void CloseAndShowNext() {
        // Undoes the state that Show methods change: the labels go back to Yes, No and Cancel, and
        // the window and message heights go from ShowMessage's 300 back to 200 with their widths
        // kept.
        ContainerObject.SetActive(false);
        YesButton.GetComponentInChildren<Text>(true).text = "Yes";
        NoButton.GetComponentInChildren<Text>(true).text = "No";
        CancelButton.GetComponentInChildren<Text>(true).text = "Cancel";
        WindowObject.GetComponent<RectTransform>().sizeDelta = new Vector2(WindowObject.GetComponent<RectTransform>().sizeDelta.x, 200);
        MessageText.GetComponent<RectTransform>().sizeDelta = new Vector2(MessageText.GetComponent<RectTransform>().sizeDelta.x, 200);
        // Only the oldest queued call is replayed. It runs before RemoveAt: the container is
        // already inactive, so the replayed Show method displays instead of queueing again, and
        // then its entry is dropped. Example: with [B, C] queued, B is shown and the list becomes
        // [C].
        if(actionList.Count > 0) {
            actionList[0].Invoke();
            actionList.RemoveAt(0);
        }
    }

    /// <summary>
    /// Closes a ShowMessage dialog: two seconds on screen, FadeOut on the container's
    /// UiFadeController, two more seconds, then CloseAndShowNext. ContainerObject needs
    /// UiFadeController and CanvasGroup components.
    /// </summary>
    IEnumerator HideDelayRoutine() {
        yield return new WaitForSeconds(2);
        ContainerObject.GetComponent<UiFadeController>().FadeOut();
        yield return new WaitForSeconds(2);
        CloseAndShowNext();
        // The CanvasGroup is set to opaque and interactive only after closing, and by then the
        // next queued dialog may already be showing, because CloseAndShowNext displays it
        // synchronously.
        ContainerObject.GetComponent<CanvasGroup>().alpha = 1;
        ContainerObject.GetComponent<CanvasGroup>().interactable = true;
        ContainerObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
    }
}
