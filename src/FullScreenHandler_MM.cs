/*
 * Switches the video editor between a windowed layout and a fullscreen layout by moving UI pieces
 * around at runtime. SetFullscreen records parents and widths, moves the playback controls and
 * marker bar into a footer container, enlarges the video panel and resizes the slider.
 * ExitFullscreen puts each piece back from those recorded values. ToggleFullscreen is the public
 * entry and picks a direction from isFullscreen, while Update keeps the footer's CanvasGroup input
 * state matched to that flag every frame. Start must run before the first toggle, because it
 * records the windowed panel layout and button colors that exit restores.
 */
using UnityEngine;
using UnityEngine.UI;

public class FullScreenHandler_MM : MonoBehaviour
{
    [SerializeField] private GameObject fullscreenContainer;
    [SerializeField] private GameObject playbackControlsPanel;
    [SerializeField] private GameObject videoSliderContainer;
    [SerializeField] private GameObject markerBar;
    [SerializeField] private Toggle playPauseToggle;
    [SerializeField] private RectTransform videoPanelContainer;
    [SerializeField] private GameObject mainUIContainer;
    [SerializeField] private Button fullscreenButton;
    [SerializeField] private GameObject watermark;
    [SerializeField] private EditorUIControl editorUIControl;
    [SerializeField] private VideoPanelController videoPanelController;
    [SerializeField] private FullscreenControlsFadeController fullscreenControlsFadeController;
    [SerializeField] private UiFadeController uiFadeController;
    [SerializeField] private GameObject fullscreenIcon;
    [SerializeField] private GameObject windowedIcon;

    /// <summary>
    /// Read by Update and ToggleFullscreen, and set only as the last step of SetFullscreen and
    /// ExitFullscreen, so it flips after the layout change is done.
    /// </summary>
    public bool isFullscreen;

    /// <summary>
    /// Parents recorded by SetFullscreen just before reparenting, used by ExitFullscreen to move
    /// the controls and marker bar back.
    /// </summary>
    private GameObject playbackParent;
    private GameObject markerBarParent;

    /// <summary>
    /// Windowed widths saved before SetFullscreen overwrites them and written back by
    /// ExitFullscreen, so they hold real values only after a first SetFullscreen.
    /// </summary>
    private float fullscreenButtonWidth;
    private float sliderBarWidth;
    private float markerContainerWidth;

    private Vector4 defaultFullscreenButtonColor;
    private Vector4 defaultPlayPauseButtonColor;

    /// <summary>
    /// A snapshot of a RectTransform's offsets and sibling index that can be written back in one
    /// call, used for the two video panel layouts.
    /// </summary>
    private struct ContainerPosScaleSettings
    {
        private Vector2 offsetMin;
        private Vector2 offsetMax;
        private int siblingIndex;

        public ContainerPosScaleSettings(Vector2 min, Vector2 max, int index)
        {
            this.offsetMin = min;
            this.offsetMax = max;
            this.siblingIndex = index;
        }

        public void ApplyContainerPosScaleSettings(RectTransform container)
        {
            container.offsetMin = offsetMin;
            container.offsetMax = offsetMax;
            container.SetSiblingIndex(siblingIndex);
        }

    }

    private ContainerPosScaleSettings videoPanelMin;
    /// <summary>
    /// Fixed fullscreen layout: each edge sits 2 units out past the anchors, and the panel moves to
    /// sibling index 3, which changes its draw order among its siblings.
    /// </summary>
    private ContainerPosScaleSettings videoPanelMax = new ContainerPosScaleSettings(new Vector2(-2.0f, -2.0f), new Vector2(2.0f, 2.0f), 3);

    private void Start()
    {
        // Save panel and UI parameters for later
        videoPanelMin = new ContainerPosScaleSettings(videoPanelContainer.offsetMin, videoPanelContainer.offsetMax, videoPanelContainer.GetSiblingIndex());
        // Taken once here. ToggleFullscreen writes these colors back on exit, and the panel
        // snapshot above is not refreshed by later windowed layout changes.
        this.defaultFullscreenButtonColor = this.fullscreenButton.GetComponent<Image>().color;
        this.defaultPlayPauseButtonColor = this.playPauseToggle.GetComponent<Image>().color;
        
    }

    void Update()
    {
        // Reapplied every frame, so the footer accepts clicks and blocks raycasts only while
        // fullscreen, even if something else changes the CanvasGroup.
        if (isFullscreen)
        {
            this.fullscreenContainer.GetComponent<CanvasGroup>().interactable = true;
            this.fullscreenContainer.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
        else
        {
            this.fullscreenContainer.GetComponent<CanvasGroup>().interactable = false;
            this.fullscreenContainer.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }
    }

    public void ToggleFullscreen()
    {
        if (this.isFullscreen)
        {
            ExitFullscreen();

            // Make sure the controls are visible and restore their colors
            this.fullscreenButton.gameObject.SetActive(true);
            // ExitFullscreen restores only the layout. These lines also force the button, slider
            // and marker bar active and reset both Image colors to the Start values, whatever
            // state they were left in while fullscreen.
            this.videoSliderContainer.SetActive(true);
            this.markerBar.SetActive(true);
            this.fullscreenButton.GetComponent<Image>().color = this.defaultFullscreenButtonColor;
            this.playPauseToggle.GetComponent<Image>().color = this.defaultPlayPauseButtonColor;
        }
        else
            SetFullscreen();
    }

    void SetFullscreen()
    {
        // Disable all menus when entering fullscreen
        editorUIControl.ResetAllMenuStates();
      
        // Show footer
        this.fullscreenContainer.SetActive(true);

        // Make controls visible while entering fullscreen
        this.fullscreenControlsFadeController.MakePlaybackControlsVisible();

        // Prepare mobile UI for fade
        uiFadeController.PlatformFadeHandler();

        // Increase the video panel's size
        videoPanelMax.ApplyContainerPosScaleSettings(videoPanelContainer);

        // Set video playback panel in footer
        this.playbackParent = this.playbackControlsPanel.transform.parent.gameObject;
        // The parent is captured on the line above before reparenting. Index 0 puts the controls
        // first in the footer, ahead of the marker bar at index 1.
        this.playbackControlsPanel.transform.SetParent(this.fullscreenContainer.transform);
        this.playbackControlsPanel.transform.SetSiblingIndex(0);
        // Save current dimensions for fullscreen button & shrink width to pause button size
        this.fullscreenButtonWidth = this.fullscreenButton.GetComponent<RectTransform>().sizeDelta.x;
        // The width becomes the play/pause toggle's width and the height is unchanged. The
        // original width was saved first so exit can undo this.
        this.fullscreenButton.GetComponent<RectTransform>().sizeDelta = new Vector2(this.playPauseToggle.GetComponent<RectTransform>().sizeDelta.x, this.fullscreenButton.GetComponent<RectTransform>().sizeDelta.y);


        // Set video slider in footer
        this.sliderBarWidth = this.videoSliderContainer.GetComponent<RectTransform>().sizeDelta.x;
        // The slider gets a fixed footer width of 1665 and keeps its height.
        this.videoSliderContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(1665f, this.videoSliderContainer.GetComponent<RectTransform>().sizeDelta.y);

        // Set marker bar in footer
        this.markerBarParent = this.markerBar.transform.parent.gameObject;
        this.markerBar.transform.SetParent(this.fullscreenContainer.transform);
        // The offsetMax line after this uses the button width that was already shrunk above. The
        // marker bar's right edge therefore stops that many units short of its anchor; for
        // example, a 40-wide toggle leaves 40 units free.
        this.markerBar.transform.SetSiblingIndex(1);
        // Rezise
        this.markerBar.GetComponent<RectTransform>().offsetMax = new Vector2(-this.fullscreenButton.GetComponent<RectTransform>().sizeDelta.x, this.markerBar.GetComponent<RectTransform>().offsetMax.y);
        // Adjust the mark icon container size as well
        this.markerContainerWidth = this.markerBar.transform.GetChild(1).GetComponent<RectTransform>().sizeDelta.x;
        // Child 1 of the marker bar takes the slider's width, which is already 1665 here because
        // the slider was resized earlier. Its old width is saved first for exit.
        this.markerBar.transform.GetChild(1).GetComponent<RectTransform>().sizeDelta = new Vector2(this.videoSliderContainer.GetComponent<RectTransform>().sizeDelta.x, this.markerBar.transform.GetChild(1).GetComponent<RectTransform>().sizeDelta.y);

        // Adjust icons on exit button
        this.fullscreenIcon.SetActive(false);
        this.windowedIcon.SetActive(true);

        // Adjust Watermark position
        this.watermark.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-45f, 225f, 0f);

        this.isFullscreen = true;
    }

    /// <summary>
    /// Reverses SetFullscreen from the saved parents and widths. It depends on SetFullscreen having
    /// run, because playbackParent and markerBarParent are only assigned there.
    /// </summary>
    void ExitFullscreen()
    {
        // Shrink video panel
        videoPanelMin.ApplyContainerPosScaleSettings(videoPanelContainer);

        this.playbackControlsPanel.transform.SetParent(this.playbackParent.transform);
        // Sibling indices 2 and 3 are fixed values, not saved ones, so the windowed hierarchy must
        // keep these pieces at those positions for the layout to come back unchanged.
        this.playbackControlsPanel.transform.SetSiblingIndex(2);
        // The button width is restored before the marker bar's offsetMax is recomputed below, so
        // the bar again leaves room for the full-width button.
        this.fullscreenButton.GetComponent<RectTransform>().sizeDelta = new Vector2(this.fullscreenButtonWidth, this.fullscreenButton.GetComponent<RectTransform>().sizeDelta.y);
        
        this.videoSliderContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(this.sliderBarWidth, this.videoSliderContainer.GetComponent<RectTransform>().sizeDelta.y);

        this.markerBar.transform.SetParent(this.markerBarParent.transform);
        this.markerBar.transform.SetSiblingIndex(3);
        this.markerBar.GetComponent<RectTransform>().offsetMax = new Vector2(-this.fullscreenButton.GetComponent<RectTransform>().sizeDelta.x, this.markerBar.GetComponent<RectTransform>().offsetMax.y);
        this.markerBar.transform.GetChild(1).GetComponent<RectTransform>().sizeDelta = new Vector2(this.markerContainerWidth, this.markerBar.transform.GetChild(1).GetComponent<RectTransform>().sizeDelta.y);

        this.fullscreenIcon.SetActive(true);
        this.windowedIcon.SetActive(false);

        // Adjust Watermark position
        this.watermark.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-45f, 45f, 0f);


        // Hide container
        this.fullscreenContainer.SetActive(false);

        this.isFullscreen = false;
    }
}
