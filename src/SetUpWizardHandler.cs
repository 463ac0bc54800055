/*
 * Walks the user through a setup wizard: the screen count, then for two screens a side-by-side or
 * overlaid layout, then a source for each screen (playlist video, webcam or URL). Every wizard
 * button calls MoveToNextStage, which dispatches on the clicked object's name and the step counter
 * iteration. Answers go into setUpInformation: index 0 holds the screen count and indexes 1 to 4
 * each screen's source, with index 4 also holding the two-screen layout. Webcam choices detour
 * through a selection panel whose options AddExtraVideoPanels builds from live preview textures,
 * and AddWebCam then resumes the wizard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SetUpWizardHandler : MonoBehaviour {
	
	[SerializeField] private GameObject setUpWizard;
	[SerializeField] private GameObject videoPanelContainer;
	[SerializeField] private VideoPanel[] videoPanels;
	[SerializeField] private Button existingPresentationButton;
	[SerializeField] private Button newPresentationButton;
	[SerializeField] private GameObject newPresentationPanel;
	[SerializeField] private Text setUpHeaderText;
	[SerializeField] private Button setUpButton1;
	[SerializeField] private Button setUpButton2;
	[SerializeField] private Button setUpButton3;
	[SerializeField] private Button setUpButton4;
	[SerializeField] private VideoPanelController videoPanelController;
	[SerializeField] private VideoInfoButtonController videoInfoButtonController;
	[SerializeField] private Text[] videoTypeTags;
	[SerializeField] private UnityEvent onPlaylistVideoAdded;
	[SerializeField] private Button webcamButton;
	[SerializeField] private Button loadVideoButton;
	[SerializeField] private GameObject videoViewportContent;
	[SerializeField] private GameObject webCamSelectionPanel;
	[SerializeField] private GameObject urlInputPanel;
	[SerializeField] private Button zoomMarkButton;
	[SerializeField] private GameObject videoPanel1Mask;
	[SerializeField] private Image cropAreaBorder;
	
	public GameObject webcamOptionPrefab;
	
	public string[] setUpInformation = new string[5];
	private List<string> webcamInformation = new List<string>();
	/// <summary>
	/// Holds every preview texture started here, including ones that got no option, so
	/// NewPresentation can stop and destroy them all; AddWebCam nulls the slots it destroys.
	/// </summary>
	private List<WebCamTexture> textures = new List<WebCamTexture>();
	private int webcamsAdded = 0;
	/// <summary>
	/// Wizard step: 0 while picking the screen count, then the number of the screen whose source is
	/// being picked.
	/// </summary>
	private int iteration = 0;
	/// <summary>
	/// Static, so it survives a scene load; the next Awake starts a fresh wizard and clears it.
	/// </summary>
	public static bool isNewPresentation = false;
	public static bool addingNewWebcam = false;
	
	private void Awake() {
		if (isNewPresentation) {
			NewPresentation();
			isNewPresentation = false;
		}
		else if (UnityUsed.Equals(UnityUsed.URPOnwards)) {
			// With no new presentation pending, URPOnwards mode only lists the webcams, and
			// AddExtraVideoPanels then skips the wizard.
			StartCoroutine(AddExtraVideoPanels());
		}
	}

	/// <summary>
	/// Builds an option the same way as AddExtraVideoPanels, for one named device, but with no wait
	/// and no error check.
	/// </summary>
	public void AddNewWebcamPanel(string deviceName) {
		WebCamTexture webcamTexture = new WebCamTexture();
		webcamTexture.deviceName = deviceName;
		textures.Add(webcamTexture);
		webcamTexture.Play();
		GameObject option = Instantiate(webcamOptionPrefab);
		option.transform.SetParent(webcamOptionPrefab.transform.parent);
		option.transform.position = webcamOptionPrefab.transform.position;
		option.transform.localScale = Vector3.one;
		option.gameObject.SetActive(true);
		option.transform.GetChild(0).GetComponent<DisplayUGUI>()._defaultTexture = webcamTexture;
		if (!UnityUsed.Equals(UnityUsed.URPOnwards)) {
			option.transform.GetChild(0).GetComponent<RectTransform>().rotation = new Quaternion(0, 180, 0, 0);
		}

		option.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = webcamTexture.deviceName;
	}

	/// <summary>
	/// Example: a native 640 by 480 texture gives ratio 1.333 and a 400 by 300 icon, centred and
	/// raised 15 units.
	/// </summary>
	private void ResizeWebcamPanel(GameObject option) {
		option.transform.GetChild(0).GetComponent<RawImage>().SetNativeSize();
		RectTransform iconTransform = option.transform.GetChild(0).GetComponent<RectTransform>();
		iconTransform.anchorMax  = new Vector2(0.5f, 0.5f);
		iconTransform.anchorMin  = new Vector2(0.5f, 0.5f);
		iconTransform.pivot      = new Vector2(0.5f, 0.5f);
		iconTransform.anchoredPosition3D = new Vector3(0, 15, 0);
		float ratio              = iconTransform.sizeDelta.x / iconTransform.sizeDelta.y;
		iconTransform.sizeDelta  = new Vector2(300 * ratio, 300);
	}

	/// <summary>
	/// Resets all answers and counters, stops and destroys every preview texture and deletes the
	/// generated webcam options before listing the cameras again, so a camera taken by AddWebCam
	/// returns.
	/// </summary>
	public void NewPresentation() {
		setUpWizard.SetActive(true);
		iteration = 0;
		setUpInformation = new string[5];
		webcamInformation = new List<string>();
		webcamsAdded = 0;

		VerticalLayoutGroup vlayout = videoPanelContainer.GetComponent<VerticalLayoutGroup>();
		// HandleAmountOfViewports turns this layout off for two screens, so it has to be switched
		// back on here.
		vlayout.enabled = true;

		foreach (var tex in textures) {
			if (tex) {
				tex.Stop();
				Destroy(tex);
			}
		}

		textures.Clear();

		// The first two children are fixed parts of the panel and stay; everything after them is a
		// generated webcam option.
		foreach (Transform webCam in webCamSelectionPanel.transform) {
			if (webCam != webCamSelectionPanel.transform.GetChild(0) &&
				webCam != webCamSelectionPanel.transform.GetChild(1)) {
				Destroy(webCam.gameObject);
			}
		}

		existingPresentationButton.gameObject.SetActive(false);
		newPresentationButton.gameObject.SetActive(false);
		newPresentationPanel.gameObject.SetActive(true);
		
		setUpHeaderText.text = "Select the Number of Screens";
		setUpButton1.GetComponentInChildren<Text>().text = "One";
		setUpButton2.GetComponentInChildren<Text>().text = "Two";
		setUpButton3.GetComponentInChildren<Text>().text = "Three";
		setUpButton4.GetComponentInChildren<Text>().text = "Four";

		StartCoroutine(AddExtraVideoPanels());
	}

	public void MoveToNextStage() {
		// Dispatch relies on the GameObject names of the set-up buttons. When AddWebCam calls in,
		// the selected object is a webcam option, so no case matches and the stored answer stays
		// as it is.
		string buttonName = EventSystem.current.currentSelectedGameObject.name;
		if (iteration == 0) {
			HandleAmountOfViewports(buttonName);
		} else {
			// The two-screen layout question comes at step 1 before any source is picked, and
			// returning keeps iteration at 1 so the next click picks screen 1's source.
			if (setUpInformation[0] == "2" && iteration == 1 && setUpInformation[4] == null) {
				HandleSelectedVideoLayout(buttonName);
				return;
			} else {
				HandleSelectVideoType(buttonName);
			}
		}

		// For two screens: the count at step 0, the layout at step 1, then the sources at steps 1
		// and 2. FinishSetUp runs once iteration reaches 2, before the final increment.
		if (iteration == Convert.ToInt32(setUpInformation[0])) {
			FinishSetUp();
		}

		iteration++;
	}

	private void HandleAmountOfViewports(string buttonName) {
		int amountOfViewports = 0;
		switch (buttonName) {
			case "Set Up Button 1":
				amountOfViewports = 1;
				break;
			case "Set Up Button 2":
				amountOfViewports = 2;
				VerticalLayoutGroup vlayout = videoPanelContainer.GetComponent<VerticalLayoutGroup>();
				// With the layout group off, the overlay anchors set in HandleSelectedVideoLayout
				// are not overridden; side by side turns it back on.
				vlayout.enabled = false;
				break;
			case "Set Up Button 3":
				amountOfViewports = 3;
				break;
			case "Set Up Button 4":
				amountOfViewports = 4;
				break;
		}

		setUpInformation[0] = amountOfViewports.ToString();
		for (int i = 0; i < videoPanels.Length; i++) {
			videoPanels[i].maskRect.gameObject.SetActive(i < amountOfViewports);
		}
		if (setUpInformation[0] == "2") {
			setUpHeaderText.text = "Two Screens Side by Side or Overlayed?";
			setUpButton1.GetComponentInChildren<Text>().text = "Side by Side";
			setUpButton2.GetComponentInChildren<Text>().text = "Overlayed";
			setUpButton3.gameObject.SetActive(false);
		}
		else {
			setUpHeaderText.text = string.Format("Select What to Display on Screen {0}", iteration + 1);
			setUpButton1.GetComponentInChildren<Text>().text = "Playlist Video";
			setUpButton2.GetComponentInChildren<Text>().text = "Webcam";
			setUpButton3.GetComponentInChildren<Text>().text = "URL Link to Video";
		}
		// Button 4 stays hidden for the rest of the wizard because every later question has at
		// most three answers; FinishSetUp shows it again.
		setUpButton4.gameObject.SetActive(false);
	}

	private void HandleSelectVideoType(string buttonName) {
		switch (buttonName) {
			case "Set Up Button 1":
				onPlaylistVideoAdded.Invoke();
				setUpInformation[iteration] = "Playlist Video";
				break;
			case "Set Up Button 2":
				webCamSelectionPanel.SetActive(true);
				setUpInformation[iteration] = "Webcam";
				// If only the two fixed children are left, every listed camera has already been
				// picked or none was listed.
				if (webCamSelectionPanel.transform.childCount == 2) {
					webCamSelectionPanel.SetActive(false);
					ModalPanel.Instance.ShowOkMessage(
						"There are no more webcam streams that have not already been added to the presentation.", null, "OK");
				}
				// Holds the step in place, because MoveToNextStage adds one back; the step
				// advances only when AddWebCam calls MoveToNextStage after a camera is chosen.
				iteration--;
				break;
			case "Set Up Button 3":
				urlInputPanel.gameObject.SetActive(true);
				setUpInformation[iteration] = "URL";
				break;
		}
		setUpHeaderText.text = string.Format("Select What to Display on Screen {0}", iteration + 1);
		// In overlay mode the second screen is the foreground one, so this header replaces the
		// numbered one once screen 1 is chosen.
		if (setUpInformation[4] == "Overlay") {
			setUpHeaderText.text = "Select What to Display on the Transparent, Foreground Screen";
		}
	}

	private void HandleSelectedVideoLayout(string buttonName) {
		switch (buttonName) {
			case "Set Up Button 1":
				setUpInformation[4] = "Grid";
				videoPanelContainer.GetComponent<VerticalLayoutGroup>().enabled = true;
				break;
			case "Set Up Button 2":
				setUpInformation[4] = "Overlay";
				// Stretches the first two panels to fill the container with zero margins, so they
				// cover the same area one over the other.
				for (int i = 0; i <= 1; i++) {
					RectTransform panelTransform = videoPanelContainer.transform.GetChild(i).GetComponent<RectTransform>();
					panelTransform.anchorMin = new Vector2(0, 0);
					panelTransform.anchorMax = new Vector2(1, 1);
					panelTransform.pivot     = new Vector2(0.5f, 0.5f);
					panelTransform.offsetMin = new Vector2(0, 0);
					panelTransform.offsetMax = new Vector2(0, 0);
				}
				break;
		}
		// iteration is 1 here, so this names screen 1 without the +1 used elsewhere.
		setUpHeaderText.text = string.Format("Select What to Display on Screen {0}", iteration);
		if (setUpInformation[4] == "Overlay") {
			setUpHeaderText.text = "Select What to Display on the Opaque, Background Screen";
		}
		setUpButton1.GetComponentInChildren<Text>().text = "Playlist Video";
		setUpButton2.GetComponentInChildren<Text>().text = "Webcam";
		setUpButton3.GetComponentInChildren<Text>(true).text = "URL Link to Video";
		setUpButton3.gameObject.SetActive(true);
	}

	private IEnumerator AddExtraVideoPanels() {
		for (int i = 0; i < WebCamTexture.devices.Length; i++) {
			var webcamTexture = new WebCamTexture { deviceName = WebCamTexture.devices[i].name};
			textures.Add(webcamTexture);
			MirrorMimicFunctionActivator.addingNewWebcam = true;
			webcamTexture.Play();
			yield return new WaitForSeconds(0.25f);
			// If ModalPanelLog.errorIsDetected was set during the quarter-second wait, no option
			// is created, the open modal is dismissed through its cancel button and the flag is
			// cleared for the next camera; the texture still stays in textures.
			if (!ModalPanelLog.errorIsDetected) {
				GameObject option = Instantiate(webcamOptionPrefab);
				option.transform.SetParent(webcamOptionPrefab.transform.parent);
				option.transform.position = webcamOptionPrefab.transform.position;
				option.transform.localScale = Vector3.one;
				option.gameObject.SetActive(true);
				option.transform.GetChild(0).GetComponent<DisplayUGUI>()._defaultTexture = webcamTexture;
				if (!UnityUsed.Equals(UnityUsed.URPOnwards)) {
					option.transform.GetChild(0).GetComponent<RectTransform>().rotation = new Quaternion(0, 180, 0, 0);
				}
				option.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = webcamTexture.deviceName;
			}
			else {
				ModalPanel.Instance.CancelButton.onClick.Invoke();
				ModalPanelLog.errorIsDetected = false;
			}
			MirrorMimicFunctionActivator.addingNewWebcam = false;
		}

		// In URPOnwards mode, after every camera has been tried, the wizard is closed as a
		// finished one-screen setup.
		if (UnityUsed.Equals(UnityUsed.URPOnwards)) {
			iteration = 1;
			setUpInformation[0] = "1";
			setUpWizard.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Counts five end-of-frame waits, but frames where the webcam or URL panel is open do not
	/// count. The wizard hides only after five frames with both panels closed, plus one more frame.
	/// </summary>
	private IEnumerator AddQuitVideoPanel() {
		int counter = 5;
		for (int ix = 0; ix < counter; ix++) {
			yield return new WaitForEndOfFrame();
			if (webCamSelectionPanel.gameObject.activeSelf || urlInputPanel.gameObject.activeSelf) {
				ix--;
			}
		}
		
		yield return new WaitForEndOfFrame();
		setUpWizard.SetActive(false);
	}

	public void AddWebCam() {
		// The clicked option's label is the device name, stored at index webcamsAdded.
		webcamInformation.Add(
			EventSystem.current.currentSelectedGameObject.transform.GetChild(0).GetComponent<Text>().text);
		webCamSelectionPanel.SetActive(false);
		foreach (Transform webCam in webCamSelectionPanel.transform) {
			// The matching option loses its texture and is destroyed along with its preview, so
			// the camera cannot be picked twice; nulling the slot keeps later loops off the
			// destroyed texture.
			if (webCam != webCamSelectionPanel.transform.GetChild(0) && webCam != webCamSelectionPanel.transform.GetChild(1) &&
				webCam.transform.GetChild(1).transform.GetChild(0).GetComponent<Text>().text == webcamInformation[webcamsAdded]) {
				webCam.transform.GetChild(0).GetComponent<DisplayUGUI>()._defaultTexture = null;
				for (var i = 0; i < textures.Count; i++) {
					if (textures[i] && textures[i].deviceName == webcamInformation[webcamsAdded]) {
						textures[i].Stop();
						Destroy(textures[i]);
						textures[i] = null;
						Destroy(webCam.gameObject);
					}
				}
			}
		}
		videoPanelController.SetVideo("Webcam Stream: " + webcamInformation[webcamsAdded]);
		webcamsAdded++;
		MoveToNextStage();
	}

	private void FinishSetUp() {
		if (!UnityUsed.Equals(UnityUsed.URPOnwards)) {
			StartCoroutine(AddQuitVideoPanel());
		}
		// Answers sit one index ahead of the tags, so screen 1's source at index 1 goes to tag 0.
		for (int i = 0; i < Convert.ToInt32(setUpInformation[0]); i++) {
			videoTypeTags[i].text = setUpInformation[i + 1];
			videoTypeTags[i].gameObject.SetActive(false);
		}

		if (setUpInformation[0] == "2" && setUpInformation[4] == "Overlay") {
			videoViewportContent.gameObject.transform.
				GetChild(videoViewportContent.transform.childCount-1).
				gameObject.transform.
				GetChild(0).gameObject.transform.
				GetChild(1).gameObject.SetActive(true);
		}

		if (UnityUsed.Equals(UnityUsed.URPOnwards)) {
			zoomMarkButton.interactable = false;
		}
		else if (setUpInformation[0] != "1") {
			// With more than one screen the crop border moves into screen 1's mask. It is inset
			// 450 units left and right and 60 top and bottom for two or three screens, and 175 and
			// 60 for four.
			cropAreaBorder.transform.SetParent(videoPanel1Mask.transform);
			switch (Convert.ToInt32(setUpInformation[0])) {
				case 2:
				case 3:
					cropAreaBorder.GetComponent<RectTransform>().offsetMax =new Vector2(-450, -60);
					cropAreaBorder.GetComponent<RectTransform>().offsetMin =new Vector2(450, 60);
					break;
				case 4:
					cropAreaBorder.GetComponent<RectTransform>().offsetMax =new Vector2(-175, -60);
					cropAreaBorder.GetComponent<RectTransform>().offsetMin =new Vector2(175, 60);
					break;
			}
		}

		// set up buttons
		setUpButton1.gameObject.SetActive(true);
		// All four buttons come back for the next run, undoing the hiding done during the
		// questions.
		setUpButton2.gameObject.SetActive(true);
		setUpButton3.gameObject.SetActive(true);
		setUpButton4.gameObject.SetActive(true);
	}
}
