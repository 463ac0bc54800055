/*
 * Drags video screens and video info buttons across the main canvas and drops them on panels. A
 * drag lifts the object onto the canvas as a half-transparent top sibling with raycasts off, after
 * saving its RectTransform. A screen drop swaps screens between panels, while an info drop hands
 * the button's file to the target display and puts the button back. Both begin paths are refused
 * when ScreenCount is 1 or setUpInformation[4] is "Overlay", and OnBeginDrag and OnEndDrag close
 * and reopen the side panels around the drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class DragAndDropHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

    [SerializeField]
    private VideoPanelController videoPanelController;
    [SerializeField]
    private SetUpWizardHandler setUpWizardHandler;
    [SerializeField]
    private Button rightPanelToggle, leftPanelToggle, clickToShowPlaybackControls, playbackControls;
    [SerializeField]
    private GameObject hoverToShowPlaybackControls;
    [SerializeField]
    private Canvas mainCanvas;

    private GameObject clickedObject, dropObject;
    private Transform previousParent;
    /// <summary>
    /// Set only when a begin method accepted the drag; the drag and drop methods do nothing without
    /// it, so a refused drag leaves everything in place.
    /// </summary>
    private bool pickedUp;
    /// <summary>
    /// True only for a panel that OnBeginDrag closed itself, so OnEndDrag reopens just those.
    /// </summary>
    private bool rightPanelClosed, leftPanelClosed;
    private int previousSiblingIndex;
    /// <summary>
    /// Saved layout: 0-2 anchoredPosition3D, 3-4 anchorMax, 5-6 anchorMin, 7-8 pivot, 9-10
    /// sizeDelta.
    /// </summary>
    private float[] previousPositionData = new float[11];

    public void BeginScreenDrag(PointerEventData eventData) {
        //Cancel if there is only 1 screen placed, or if the screen is being used for the 360 overlay    
        if (videoPanelController.ScreenCount != 1 && setUpWizardHandler.setUpInformation[4] != "Overlay") {
            clickedObject = eventData.pointerEnter;
            // Raycasts go off on the dragged object and the overlay controls so that, at drop
            // time, pointerEnter reports what lies beneath the dragged screen.
            SetRaycastBlocking(false);
            RectTransform sourcePosition = clickedObject.GetComponent<RectTransform>();
            // The layout must be saved before the anchors, pivot and size below overwrite it.
            SavePosition();
            // Bottom-left anchors make anchoredPosition an offset from the parent's bottom-left
            // corner, where DragScreen writes the pointer's screen position; with the anchors
            // collapsed, sizeDelta is the full size, so the parent's size is copied in.
            sourcePosition.anchorMax = new Vector2(0, 0);
            sourcePosition.anchorMin = new Vector2(0, 0);
            sourcePosition.pivot = new Vector2(.5f, .5f);
            sourcePosition.sizeDelta = clickedObject.transform.parent.GetComponent<RectTransform>().sizeDelta;
            clickedObject.GetComponent<VideoScreenTransparency>().SetAlpha(.5f);
            previousParent = clickedObject.transform.parent;
            // Reparenting to the canvas and moving to the last sibling draws the screen above
            // every panel while it follows the pointer.
            clickedObject.transform.SetParent(mainCanvas.transform);
            clickedObject.transform.SetAsLastSibling();
            pickedUp = true;
        }
    }

    public void DragScreen(PointerEventData eventData) {
        if (pickedUp) {
            Vector3 convertedPosition = eventData.position;
            clickedObject.GetComponent<RectTransform>().anchoredPosition3D = convertedPosition;
        }
    }

    public void DropScreen(PointerEventData eventData) {
        if (pickedUp) {
            dropObject = eventData.pointerEnter;
            // Dropping back on its own panel, or on anything that is not a screen, just restores
            // it; otherwise the screen in the target panel moves into the source panel and the two
            // swap.
            if (dropObject == null || dropObject == previousParent.gameObject || dropObject.GetComponent<VideoScreenTransparency>() == null) {
                clickedObject.transform.SetParent(previousParent);
                RestorePosition();
            }
            else {
                // The target screen takes the dragged one's old panel and fills it through zeroed
                // offsets; the dragged screen then goes to the target's panel, where
                // RestorePosition stretches it.
                Transform dropObjectPreviousParent = dropObject.transform.parent;
                dropObject.transform.SetParent(previousParent);
                dropObject.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                dropObject.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                clickedObject.transform.SetParent(dropObjectPreviousParent);
                RestorePosition();
            }
            SetRaycastBlocking(true);
            clickedObject.GetComponent<VideoScreenTransparency>().SetAlpha(1);
            pickedUp = false;
        }
    }

    public void BeginVideoInfoDrag(PointerEventData eventData) {
        if (videoPanelController.ScreenCount != 1 && setUpWizardHandler.setUpInformation[4] != "Overlay") {
            clickedObject = eventData.pointerEnter;
            SetRaycastBlocking(false);
            RectTransform sourcePosition = clickedObject.GetComponent<RectTransform>();
            SavePosition();
            sourcePosition.anchorMax = new Vector2(0, 0);
            sourcePosition.anchorMin = new Vector2(0, 0);
            sourcePosition.pivot = new Vector2(.5f, .5f);
            // Info buttons take a fixed 230 by 75 size instead of their parent's, and only the
            // Image alpha is halved.
            sourcePosition.sizeDelta = new Vector2(230, 75);
            clickedObject.GetComponent<Image>().color = new Color(clickedObject.GetComponent<Image>().color.r, clickedObject.GetComponent<Image>().color.g, clickedObject.GetComponent<Image>().color.b, .5f);
            previousParent = clickedObject.transform.parent;
            // The sibling index is kept for DropVideoInfo, which uses it to find the button's
            // file.
            previousSiblingIndex = clickedObject.transform.GetSiblingIndex();
            clickedObject.transform.SetParent(mainCanvas.transform);
            clickedObject.transform.SetAsLastSibling();
            pickedUp = true;
        }
    }

    public void DragVideoInfo(PointerEventData eventData) {
        if (pickedUp) {
            Vector3 convertedPosition = eventData.position;
            clickedObject.GetComponent<RectTransform>().anchoredPosition3D = convertedPosition;
        }
    }

    //DRAG AND DROP VIDEO INFO BUTTONS ON VIDEO PANEL
    public void DropVideoInfo(PointerEventData eventData) {
        if (pickedUp) {
            dropObject = eventData.pointerEnter;
            // The button list is read one behind the sibling index: a button at sibling index 3
            // reads element 2.
            string newPath = VideoInfoButtonController.videoInfoButtons[previousSiblingIndex - 1].FilePath;
            // Dropping over nothing only puts the button back; otherwise the target's DisplayUGUI
            // component is passed along with the file path.
            if (dropObject != null) videoPanelController.SetWebcamVideo(newPath, dropObject.GetComponent<RenderHeads.Media.AVProVideo.DisplayUGUI>());
            clickedObject.transform.SetParent(previousParent);
            RestorePosition();
            SetRaycastBlocking(true);
            clickedObject.GetComponent<Image>().color = new Color(clickedObject.GetComponent<Image>().color.r, clickedObject.GetComponent<Image>().color.g, clickedObject.GetComponent<Image>().color.b, 1);
            // RestorePosition ends by zeroing the offsets, which sets the size to the span of the
            // anchors, so the fixed button size is applied again afterwards.
            clickedObject.GetComponent<RectTransform>().sizeDelta = new Vector2(230, 75);
            pickedUp = false;
        }
    }

    private void SavePosition() {
        RectTransform rectTransform = clickedObject.GetComponent<RectTransform>();
        previousPositionData[0] = rectTransform.anchoredPosition3D.x;
        previousPositionData[1] = rectTransform.anchoredPosition3D.y;
        previousPositionData[2] = rectTransform.anchoredPosition3D.z;
        previousPositionData[3] = rectTransform.anchorMax.x;
        previousPositionData[4] = rectTransform.anchorMax.y;
        previousPositionData[5] = rectTransform.anchorMin.x;
        previousPositionData[6] = rectTransform.anchorMin.y;
        previousPositionData[7] = rectTransform.pivot.x;
        previousPositionData[8] = rectTransform.pivot.y;
        previousPositionData[9] = rectTransform.sizeDelta.x;
        previousPositionData[10] = rectTransform.sizeDelta.y;
    }

    /// <summary>
    /// The final zeroed offsets override the restored position and size, making the rect fill
    /// exactly its anchors in the current parent.
    /// </summary>
    private void RestorePosition() {
        RectTransform rectTransform = clickedObject.GetComponent<RectTransform>();
        rectTransform.anchoredPosition3D = new Vector3(previousPositionData[0], previousPositionData[1], previousPositionData[2]);
        rectTransform.anchorMax = new Vector2(previousPositionData[3], previousPositionData[4]);
        rectTransform.anchorMin = new Vector2(previousPositionData[5], previousPositionData[6]);
        rectTransform.pivot = new Vector2(previousPositionData[7], previousPositionData[8]);
        rectTransform.sizeDelta = new Vector2(previousPositionData[9], previousPositionData[10]);
        rectTransform.offsetMax = new Vector2(0, 0);
        rectTransform.offsetMin = new Vector2(0, 0);
    }

    /// <summary>
    /// The dragged object, both panel toggles and the playback controls all get the same
    /// blocksRaycasts value; turning blocking off also clicks the playback controls and disables
    /// the hover controller for the drag.
    /// </summary>
    private void SetRaycastBlocking(bool block) {
        clickedObject.GetComponent<CanvasGroup>().blocksRaycasts = block;
        clickToShowPlaybackControls.GetComponent<CanvasGroup>().blocksRaycasts = block;
        playbackControls.GetComponent<CanvasGroup>().blocksRaycasts = block;
        hoverToShowPlaybackControls.GetComponent<CanvasGroup>().blocksRaycasts = block;
        rightPanelToggle.GetComponent<CanvasGroup>().blocksRaycasts = block;
        leftPanelToggle.GetComponent<CanvasGroup>().blocksRaycasts = block;
        //disable the playback controls if needed
        if (!block) {
            playbackControls.GetComponent<Button>().onClick.Invoke();
        }
        hoverToShowPlaybackControls.GetComponent<PlaybackHoverController>().enabled = block;
    }

    [System.Serializable]
    public class UnityPointerEvent : UnityEvent<PointerEventData> { }

    public UnityPointerEvent onBeginDrag;

    public void OnBeginDrag(PointerEventData eventData) {
        // Listeners run before the panels are checked; each toggle is clicked when its isOn is
        // false, under the same conditions that let a drag begin.
        onBeginDrag.Invoke(eventData);
        //when picking up a screen or video info button, close the left and right panels if they're open
        if (!rightPanelToggle.GetComponent<ToggleHandler>().isOn && videoPanelController.ScreenCount != 1 && setUpWizardHandler.setUpInformation[4] != "Overlay") {
            rightPanelToggle.GetComponent<Button>().onClick.Invoke();
            rightPanelClosed = true;
        }
        if (!leftPanelToggle.GetComponent<ToggleHandler>().isOn && videoPanelController.ScreenCount != 1 && setUpWizardHandler.setUpInformation[4] != "Overlay") {
            leftPanelToggle.GetComponent<Button>().onClick.Invoke();
            leftPanelClosed = true;
        }
    }

    public UnityPointerEvent onDrag;

    public void OnDrag(PointerEventData eventData) {
        onDrag.Invoke(eventData);
    }

    public UnityPointerEvent onEndDrag;

    public void OnEndDrag(PointerEventData eventData) {
        onEndDrag.Invoke(eventData);
        //when putting down a screen or video info button, open the left and right panels if they were closed but now should be open
        if (rightPanelClosed) {
            rightPanelToggle.GetComponent<Button>().onClick.Invoke();
            rightPanelClosed = false;
        }
        if (leftPanelClosed) {
            leftPanelToggle.GetComponent<Button>().onClick.Invoke();
            leftPanelClosed = false;
        }
    }
}
