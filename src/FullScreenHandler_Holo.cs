/*
 * Switches a video screen between windowed and full-screen layouts by moving a fixed set of
 * RectTransforms between two saved layouts. Awake snapshots each element's starting layout into
 * the Default RectInfo fields, while the FS fields come from the inspector. ToggleFullscreen picks
 * the direction from isFullScreen and applies one set or the other. Each switch also fires an
 * event, cross-fades the background and refreshes the play-state sprite. Update keeps the
 * full-screen container's CanvasGroup input in line with isFullScreen every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FullScreenHandler_Holo : MonoBehaviour
{
    [SerializeField]
    private UnityEvent onFullScreen;
    [SerializeField]
    private UnityEvent onWindowed;

    // BACKGROUND
    [SerializeField]
    private Image background;
    [SerializeField]
    private Color backgroundColorFullScreen;
    private Color backgroundColorDefault;

    // INFO ABOUT INTERFACE ELEMENTS
    [SerializeField]
    private RectTransform videoContainer;

    [SerializeField]
    private RectTransform fsContainer;
    private RectTransform wdContainer;

    [SerializeField]
    private UiToggleSpriteSwitcher uiToggleSpriteSwitcher;
    [SerializeField]
    private VideoPanelController videoPanelController;

    /*************************************** VIDEO CONTAINER ***************************************/
    private RectInfo videoContainerDefault;
    [SerializeField]
    private RectInfo videoContainerFS;
    /***********************************************************************************************/

    /************************************** WATERMARK **************************************/
    [SerializeField]
    private RectTransform watermark;
    private RectInfo watermarkDefault;
    [SerializeField]
    private RectInfo watermarkFS;
    /***************************************************************************************/

    /************************************** BOTTOM PANEL **************************************/
    [SerializeField]
    private RectTransform bottomPanel;
    private RectInfo bottomPanelDefault;
    [SerializeField]
    private RectInfo bottomPanelFS;
    /******************************************************************************************/

    /************************************** MARKER PANEL **************************************/
    [SerializeField]
    private RectTransform markerAndTimestampPanel;
    private RectInfo markerAndTimestampPanelDefault;
    [SerializeField]
    private RectInfo markerAndTimestampPanelFS;
    /******************************************************************************************/

    /************************************** ANNOTATION **************************************/
    [SerializeField]
    private RectTransform annotationDisplay;
    private RectInfo annotationDisplayDefault;
    [SerializeField]
    private RectInfo annotationDisplayFS;
    /******************************************************************************************/

    public bool isFullScreen;

    /// <summary>
    /// Must run before the first toggle, since SwitchToWindow restores these snapshots; they record
    /// each element's layout and parent as the scene starts.
    /// </summary>
    private void Awake()
    {
        // BACKGROUND
        backgroundColorDefault = background.color;

        // THE DEFAULT CONTAINER VALUES
        videoContainerDefault = new RectInfo(videoContainer);
        watermarkDefault = new RectInfo(watermark);
        bottomPanelDefault = new RectInfo(bottomPanel);
        markerAndTimestampPanelDefault = new RectInfo(markerAndTimestampPanel);
        annotationDisplayDefault = new RectInfo(annotationDisplay);
    }

    void Update()
    {
        // Assumes fsContainer has a CanvasGroup, which accepts clicks only in full-screen. Because
        // this runs every frame, it also follows isFullScreen when other code sets that public
        // field directly, though the layout does not follow.
        if (isFullScreen)
        {
            fsContainer.gameObject.GetComponent<CanvasGroup>().interactable = true;
            fsContainer.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
        else
        {
            fsContainer.gameObject.GetComponent<CanvasGroup>().interactable = false;
            fsContainer.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }
    }

    #region Button Commands
    public void ToggleFullscreen()
    {
        if (isFullScreen)
        {
            SwitchToWindow();
        }
        else
        {
            SwitchToFullscreen();
        }
    }

    void SwitchToFullscreen()
    {
		// Listeners run before isFullScreen becomes true, so they still read the windowed state.
		onFullScreen.Invoke();
        isFullScreen = true;
        background.CrossFadeColor(backgroundColorFullScreen, 0.5f, true, true);
        // Video and watermark keep their current parent and only take the stored offsets, size and
        // position; the three panels below are also moved under the parent stored in their
        // RectInfo.
        videoContainerFS.SetRectTransform(videoContainer, false);
        watermarkFS.SetRectTransform(watermark, false);
        bottomPanelFS.SetRectTransform(bottomPanel);
        markerAndTimestampPanelFS.SetRectTransform(markerAndTimestampPanel);
        annotationDisplayFS.SetRectTransform(annotationDisplay);
        // Refreshes the switcher with the current IsPlaying value so its sprite matches playback
        // after the layout change.
        uiToggleSpriteSwitcher.OnToggleValueChanged(videoPanelController.IsPlaying);
    }


    void SwitchToWindow()
    {
        onWindowed.Invoke();
        isFullScreen = false;
        background.CrossFadeColor(Color.white, 0.5f, true, true);
        videoContainerDefault.SetRectTransform(videoContainer, false);
        watermarkDefault.SetRectTransform(watermark, false);
        bottomPanelDefault.SetRectTransform(bottomPanel);
        markerAndTimestampPanelDefault.SetRectTransform(markerAndTimestampPanel);
        annotationDisplayDefault.SetRectTransform(annotationDisplay);
        uiToggleSpriteSwitcher.OnToggleValueChanged(videoPanelController.IsPlaying);
    }

    #endregion

    #region Utilities

    // THIS IS HACKY BUT WE NEED TO KEEP TRACK TO OF OUR INTERFACES ELEMENTS ASPECT SO THEY DONT STRETCH WHEN CHANGING RESOLUTION
    [System.Serializable]
    public struct RectInfo
    {
        /// <summary>
        /// Serializable snapshot of the RectTransform values that define an element's rect, plus
        /// its parent; for the FS fields these values are set in the inspector.
        /// </summary>
        public Vector2 offsetMin;
        public Vector2 offsetMax;
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
        /// <summary>
        /// Stored by reference, so a snapshot points at that parent object rather than holding a
        /// copy of its layout.
        /// </summary>
        public Transform parent;

        public RectInfo(RectTransform rectTransform)
        {
            offsetMin = rectTransform.offsetMin;
            offsetMax = rectTransform.offsetMax;
            sizeDelta = rectTransform.sizeDelta;
            anchoredPosition = rectTransform.anchoredPosition;
            parent = rectTransform.parent;
        }

        /// <summary>
        /// Passing setParent false leaves the hierarchy untouched. SetParent keeps the world
        /// position, which the local values below then overwrite.
        /// </summary>
        public void SetRectTransform(RectTransform rectTransform, bool setParent = true)
        {
            if (setParent)
                rectTransform.SetParent(parent);

            // All four are written because they overlap: with pivot (0.5,0.5), sizeDelta (200,100)
            // and anchoredPosition (0,0), offsetMin is (-100,-50) and offsetMax is (100,50).
            // sizeDelta and anchoredPosition go last, so they decide the final rect if the stored
            // values disagree.
            rectTransform.offsetMin = offsetMin;
            rectTransform.offsetMax = offsetMax;
            rectTransform.sizeDelta = sizeDelta;
            rectTransform.anchoredPosition = anchoredPosition;
        }
    }

    #endregion
}
