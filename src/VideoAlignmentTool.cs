/*
 * Aligns the webcam over the background video from four user-placed marker points: the top and
 * bottom of the person in the webcam, then the top and bottom of the person in the background
 * video. StartAlignment locks the other controls, resets the panel and starts a coroutine that
 * waits between steps until the public waitingForApply flag is set false from outside this class.
 * The drag handlers move the marker and keep it inside the panel mask. After the fourth point the
 * panel is moved, re-pivoted and scaled, the controls are unlocked and the mask takes the average
 * color of the current frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using RenderHeads.Media.AVProVideo;

/// <summary>
/// Manages the helper tool used to align webcam and background videos.
/// </summary>
public class VideoAlignmentTool : MonoBehaviour
{
    /// <summary>
    /// Constructor.
    /// </summary>
    public VideoAlignmentTool()
    {
    }

    /// <summary>
    /// Starts the video alignment helper tool.
    /// </summary>
    public void StartAlignment()
    {
        // Alignment starts only when both the video preview and the webcam icon are active;
        // otherwise nothing happens.
        if (videoPreview.gameObject.activeSelf && webcamIcon.gameObject.activeSelf)
        {
            // Child 0 of the apply container is the message and child 4 is the OK button, so both
            // indices depend on its child order.
            containerAddApplies.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(1040.0f, containerAddApplies.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y); // Resize main message to fit new window size.
            containerAddApplies.transform.GetChild(0).GetComponent<Text>().fontSize = 40; // Resize the text font of the main message to fit the name window size.

            containerAddApplies.transform.GetChild(4).gameObject.SetActive(false); // Hide the OK button.

            fullScreenButton.interactable = false; // Disable full screen button.
            videoAlignmentButton.interactable = false; // Disable video alignment button.
            shoppingButton.interactable = false; // Disable shopping button.
            helpButton.interactable = false; // Disable help button.

            // With raycast blocking off, clicks pass through the video and webcam buttons during
            // marker placement; blocking is turned back on after the last marker.
            backgroundVideoButton.blocksRaycasts = false;
            webcamButton.blocksRaycasts = false;

            // The reset must come first because ProcessVideoPosition adds its offset to the
            // current position and multiplies the current scale, so a repeated alignment without
            // it would compound the previous one.
            ResetVideoPanel();
            StartCoroutine(StartMarkerPlacement());
        }
    }

    /// <summary>
    /// Resets the video panel to the original state.
    /// </summary>
    public void ResetVideoPanel()
    {
        videoPanelMask.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 0.0f); // Reset position.
        videoPanelMask.transform.GetChild(0).GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f); // Reset pivot
        videoPanelMask.transform.GetChild(0).GetComponent<RectTransform>().localScale = new Vector3(1.0f, 1.0f, 1.0f); // Reset scale
        videoPanelMask.GetComponent<Image>().color = new Color(0, 0, 0); // Reset color.
    }

    /// <summary>
    /// Handles marker placement for video aignment. Automatically moves from one marker step to the next.
    /// </summary>
    IEnumerator StartMarkerPlacement()
    {
        string[] markerMessages = new string[4] { "Move the marker to the top of the person in the webcam.", "Move the marker to the bottom of the person in the webcam.",
            "Move the marker to the top of the person in the background video.", "Move the marker to the bottom of the person in the background video." };

        for (int a = 0; a < markerPositions.Length; a++)
        {
            // The webcam is fully opaque for its two markers and fully transparent for the
            // background markers, so only the figure being marked is visible.
            if (a == 0 || a == 1)
            {
                webcamAlphaSlider.value = 1.0f;
            }
            else
            {
                webcamAlphaSlider.value = 0.0f;
            }
            intellimarkConfirmDialogue.ConfigureForNoMarkWarning(markerMessages[a]); // Prompt user to place the marker.

            alignmentMarker.gameObject.SetActive(true);

            // The flag is raised before waiting; if it were still false the wait would end at once
            // and the marker position would be stored before the user moved it.
            waitingForApply = true;
            yield return StartCoroutine(WaitForAlignmentApply()); // Wait for user to press apply before storing the marker position.

            markerPositions[a] = alignmentMarker.GetComponent<RectTransform>().anchoredPosition; // Store marker position.

            alignmentMarker.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 0.0f); // Reset the marker to the center of the window.
        }
        alignmentMarker.gameObject.SetActive(false);
        webcamAlphaSlider.value = 0.5f;

        ProcessVideoPosition(); // Move video panel based on position of markers.

        fullScreenButton.interactable = true;
        videoAlignmentButton.interactable = true;
        shoppingButton.interactable = true;
        helpButton.interactable = true;

        backgroundVideoButton.blocksRaycasts = true;
        webcamButton.blocksRaycasts = true;

        ProcessBackgroundColor();
    }

    /// <summary>
    /// Waits for the Video Alignment window's Apply button to be pressed.
    /// </summary>
    IEnumerator WaitForAlignmentApply()
    {
        // Polls once per frame; nothing in this class clears the flag.
        while (waitingForApply)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Move the video panel to be centered inside the video alignment marker window.
    /// </summary>
    private void ProcessVideoPosition()
    {
        // markerCenter is the midpoint of the two webcam markers, and webcamCenter is the midpoint
        // of the two background markers.
        Vector2 markerCenter = new Vector2((markerPositions[0].x + markerPositions[1].x) / 2.0f, (markerPositions[0].y + markerPositions[1].y) / 2.0f);
        Vector2 webcamCenter = new Vector2((markerPositions[2].x + markerPositions[3].x) / 2.0f, (markerPositions[2].y + markerPositions[3].y) / 2.0f);
        // A centre at the origin keeps the default pivot (0.5, 0.5); webcamCenter (355, 0) gives
        // (0.75, 0.5). The scale below is applied around this pivot.
        Vector2 webcamPivot = new Vector2(0.5f + 0.5f * (webcamCenter.x / 710.0f), 0.5f + 0.5f * (webcamCenter.y / 484.0f));

        videoPanelMask.transform.GetChild(0).GetComponent<RectTransform>().pivot = webcamPivot;

        // The panel is shifted by the gap between the midpoints; midpoints (100, 50) and (40, 20)
        // move it by (60, 30).
        float deltaX = markerCenter.x - webcamCenter.x;
        float deltaY = markerCenter.y - webcamCenter.y;

        videoPanelMask.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(videoPanelMask.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.x + deltaX,
            videoPanelMask.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.y + deltaY);

        // Heights are top minus bottom; webcam markers at y 200 and -100 give 300, background
        // markers at 100 and -50 give 150, so the panel is scaled by 2.
        float markerHeight = markerPositions[0].y - markerPositions[1].y;
        float webcamHeight = markerPositions[2].y - markerPositions[3].y;
        // Two background markers at the same height leave the scale at 1 instead of dividing by
        // zero.
        float scaleMultiplier = webcamHeight == 0 ? 1 : markerHeight / webcamHeight;

        videoPanelMask.transform.GetChild(0).GetComponent<RectTransform>().localScale = new Vector3(videoPanelMask.transform.GetChild(0).GetComponent<RectTransform>().localScale.x * scaleMultiplier,
            videoPanelMask.transform.GetChild(0).GetComponent<RectTransform>().localScale.y * scaleMultiplier, videoPanelMask.transform.GetChild(0).GetComponent<RectTransform>().localScale.z); // Scale to lower marker.
    }

    /// <summary>
    /// Sets the starting position of the video alignment marker when the user first clicks on it.
    /// </summary>
    public void SetCursorStartPosition(BaseEventData data)
    {
        // Recorded on press so the first drag event measures its movement from this point.
        previousPointerPosition = data.currentInputModule.input.mousePosition;
    }

    /// <summary>
    /// Processes the video alignment marker's position to move along with the cursor.
    /// </summary>
    public void DragAlignmentMarker(BaseEventData data)
    {
        RectTransform alignmentMarkerRectTransform = alignmentMarker.GetComponent<RectTransform>();
        previousMarkerPosition = alignmentMarkerRectTransform.anchoredPosition; // Store previous marker position in case new marker position is out of bounds.

        // The pointer's movement since the last event, in screen pixels, is added directly to the
        // marker's anchored position.
        float delta_x = data.currentInputModule.input.mousePosition.x - previousPointerPosition.x;
        float delta_y = data.currentInputModule.input.mousePosition.y - previousPointerPosition.y;
        alignmentMarkerRectTransform.anchoredPosition = new Vector2(alignmentMarkerRectTransform.anchoredPosition.x + delta_x, alignmentMarkerRectTransform.anchoredPosition.y + delta_y);

        previousPointerPosition = data.currentInputModule.input.mousePosition;

        CheckMarkerOutOfBounds(); // Don't let the marker move out of bounds.
    }

    /// <summary>
    /// Prevents the marker from moving out of the bounds of the video window.
    /// </summary>
    private void CheckMarkerOutOfBounds()
    {
        RectTransform alignmentMarkerRectTransform = alignmentMarker.GetComponent<RectTransform>();
        float screenWidth = videoPanelMask.GetComponent<RectTransform>().sizeDelta.x;
        float screenHeight = videoPanelMask.GetComponent<RectTransform>().sizeDelta.y;
        // Bounds are half the mask size each way from its centre; an 800 by 600 mask allows x from
        // -400 to 400 and y from -300 to 300, edges included.
        if (alignmentMarkerRectTransform.anchoredPosition.x > screenWidth / 2.0f || alignmentMarkerRectTransform.anchoredPosition.y > screenHeight / 2.0f ||
            alignmentMarkerRectTransform.anchoredPosition.x < -screenWidth / 2.0f || alignmentMarkerRectTransform.anchoredPosition.y < -screenHeight / 2.0f) // Check if marker is outside bounds.
        {
            // The move is undone rather than clamped, so the marker stays where it was before this
            // event.
            alignmentMarkerRectTransform.anchoredPosition = previousMarkerPosition; // If marker has moved outside bounds, return marker to the last good position.
        }
    }

    /// <summary>
    /// Processes the average color of the background video.
    /// </summary>
    private void ProcessBackgroundColor()
    {
        // The frame at the current time divided by 1000 comes back as a new texture, which is
        // destroyed as soon as its pixels are copied.
        Texture2D frame = videoPanelDisplayUGUI._mediaPlayer.ExtractFrame(null, videoPanelDisplayUGUI._mediaPlayer.Control.GetCurrentTime() / 1000.0f, false, 1000, 100); // Position at which to process.
        Color[] colors = frame.GetPixels();
        Destroy(frame);
        float r = 0;
        float g = 0;
        float b = 0;
        // A plain mean over every pixel: (1, 0, 0) and (0, 0, 1) average to (0.5, 0, 0.5). Alpha
        // is ignored, so the fill is opaque.
        for (int i = 0; i < colors.Length; i++)
        {
            r += colors[i].r;
            g += colors[i].g;
            b += colors[i].b;
        }
        r /= colors.Length;
        g /= colors.Length;
        b /= colors.Length;

        videoPanelMask.GetComponent<Image>().color = new Color(r, g, b);
    }

    /// <summary>
    /// Mouse pointer enters the video alignment marker.
    /// </summary>
    public void SetCursorToDrag()
    {
        Cursor.SetCursor(dragCursor, new Vector2(16.0f, 16.0f), CursorMode.Auto);
    }

    /// <summary>
    /// Mouse pointer exits the video alignment marker.
    /// </summary>
    public void SetCursorToDefault()
    {
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    /// <summary>
    /// Public because the marker coroutine continues only after it is set false from outside this
    /// class.
    /// </summary>
    public bool waitingForApply; // Whether the tool is waiting to be applied before moving on to the next marker position.

    private Vector2 previousPointerPosition = new Vector2(0.0f, 0.0f); // Stores pointer position.
    private Vector2 previousMarkerPosition = new Vector2(0.0f, 0.0f); // Stores last marker position.
    /// <summary>
    /// Slots are in step order: 0 and 1 are the top and bottom of the webcam figure, and 2 and 3
    /// are the top and bottom of the background figure.
    /// </summary>
    private Vector2[] markerPositions = new Vector2[4] { new Vector2(0.0f, 0.0f), new Vector2(0.0f, 0.0f), new Vector2(0.0f, 0.0f), new Vector2(0.0f, 0.0f) }; // Stores all marker positions.

    [SerializeField]
    private Image alignmentMarker; // The alignment marker.
    [SerializeField]
    private Texture2D dragCursor; // The drag cursor icon.
    [SerializeField]
    private GameObject videoPanelMask; // The mask for the video panel.
    [SerializeField]
    private IntellimarkConfirmDialogue intellimarkConfirmDialogue; // The Intellimark Confirm Dialogue.

    [SerializeField]
    private GameObject containerAddApplies; // The container that holds the apply button for the alignment marker.
    [SerializeField]
    private Slider webcamAlphaSlider; // The webcam alpha slider.
    [SerializeField]
    private GameObject videoPreview; // The video preview GameObject.
    [SerializeField]
    private GameObject webcamIcon; // The webcam icon.
    [SerializeField]
    private DisplayUGUI videoPanelDisplayUGUI; // The DisplayUGUI for the panel in which the video is shown.
    [SerializeField]
    private Button fullScreenButton; // The fullscreen button.
    [SerializeField]
    private Button videoAlignmentButton; // The video alignment button.
    [SerializeField]
    private Button shoppingButton; // The shopping button.
    [SerializeField]
    private Button helpButton; // The help button.

    [SerializeField]
    private CanvasGroup backgroundVideoButton; // The CanvasGroup for the background video.
    [SerializeField]
    private CanvasGroup webcamButton; // The CanvasGroup for the webcam.
}
