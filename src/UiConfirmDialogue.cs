/*
 * A reusable confirm box that is hidden at Awake. SetMessage fills the message and button label,
 * falling back to the defaults on null, brings the box to the front, rewires the buttons so each
 * click closes it, and shows it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UiConfirmDialogue : MonoBehaviour {
	[SerializeField]
	private string defaultMessage = "Please confirm";
	[SerializeField]
	private string defaultLabel = "OK";
	[SerializeField]
	private Text message;
	[SerializeField]
	private Button confirmButton;
	[SerializeField]
	private Button useExistingButton;
	[SerializeField]
	private Text buttonLabel;

	// Use this for initialization
	protected void Awake() {
		gameObject.SetActive(false);
	}

	public void SetMessage(string text = null, string buttonText = null, UnityAction Confirm = null, UnityAction Continue = null) {
		if(text == null) {
			message.text = defaultMessage;
		} else {
			message.text = text;
		}
		if(buttonText == null) {
			buttonLabel.text = defaultLabel;
		} else {
			buttonLabel.text = buttonText;
		}
		transform.SetAsLastSibling();
		// Listeners from earlier SetMessage calls are cleared so old callbacks do not run again.
		confirmButton.onClick.RemoveAllListeners();
		// Close is added first, so it runs before Confirm or Continue.
		confirmButton.onClick.AddListener(CloseDialogue);
		if (Confirm != null) {
			confirmButton.onClick.AddListener(Confirm);
		}
		// useExistingButton may be unassigned; then Continue is ignored.
		if (useExistingButton != null) {
			useExistingButton.onClick.RemoveAllListeners();
			useExistingButton.onClick.AddListener(CloseDialogue);
		}
		if (Continue != null && useExistingButton != null) {
			useExistingButton.onClick.AddListener(Continue);
		}
		gameObject.SetActive(true);
	}

	private void CloseDialogue() {
		gameObject.SetActive(false);
	}
}
