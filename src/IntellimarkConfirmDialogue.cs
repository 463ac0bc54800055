/*
 * Reuses one confirmation dialogue for several mark-editing steps: jump end, speed, crop-and-zoom,
 * loop count and a no-mark warning. Each Configure method hides both dropdowns, shows what its
 * step needs and passes two callbacks to the base SetMessage. Those callbacks turn the dialogue
 * state into a value for the caller's onConfirmMarkEdit. The speed and crop steps lock the
 * play/pause toggle and seek slider until one of their callbacks runs. Cancel callbacks read
 * intellimarkController.markBeingEdited, so that mark must be set before the dialogue is answered.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;



public class IntellimarkConfirmDialogue : UiConfirmDialogue {

    [SerializeField] private Dropdown speedSelectionDropdown;
    /// <summary>
    /// Parallel to the dropdown's options: option i maps to element i, so both must have the same
    /// length and order.
    /// </summary>
    [SerializeField] private float[] speedSelectionDropdownValues;

    [SerializeField] private GameObject cropAreaBorder;
    [SerializeField] private Mask videoPanelMask;

    [SerializeField] private Dropdown loopCountSelectionDropdown;
    [SerializeField] private int[] loopCountSelectionValues;

    [SerializeField] private Toggle playPauseToggle;
    [SerializeField] private Slider seekSlider;

    // Controllers
    [SerializeField] private VideoPanelController videoPanelController;
    [SerializeField] private EditorUIControl editorUIControl;
    [SerializeField] private IntellimarkController intellimarkController;
    [SerializeField] private VideoAlignmentTool videoAlignmentTool;

    /// <summary>
    /// The new keyword hides the base Awake. base.Awake is still called first, and then both
    /// dropdowns start hidden.
    /// </summary>
    private new void Awake()
    {
        base.Awake();

        this.HideDropdowns();
    }

    public void ConfigureForJump(UnityAction onConfirmMarkEdit)
    {
        this.HideDropdowns();
        // Configure texts
        SetMessage("Select end of jump.", null, onConfirmMarkEdit, 
            () => 
            {
                // Bring mark into focus
                this.videoPanelController.SeekAll(intellimarkController.markBeingEdited.Value * 1000f);
                // The second callback calls SeekAll with the mark's Value times 1000 (2.5 becomes
                // 2500) before calling the same handler the first callback uses.
                onConfirmMarkEdit();
            });

        // Configure buttons
        this.editorUIControl.ShowMarkConfirmDialogue(false);
    }

    private void HandleJumpBackOverride()
    {
        this.intellimarkController.DisableVideoInfoButtons();
    }

    public void RemovePlaybackListeners()
    {
        
    }

    public void ConfigureForSpeedSelection(UnityAction<float> onConfirmMarkEdit)
    {
        this.HideDropdowns();
        this.speedSelectionDropdown.gameObject.SetActive(true);
        // These stay locked until one of the HandleSpeed callbacks runs.
        this.playPauseToggle.interactable = false;
        this.seekSlider.interactable = false;

        // Configure texts
        SetMessage("Select speed", null, () => HandleSpeedOnConfirmOverride(onConfirmMarkEdit), () => HandleSpeedOnCancelOverride(onConfirmMarkEdit));

        // Configure buttons
        this.editorUIControl.ShowMarkConfirmDialogue(false);

    }

    private void HandleSpeedOnConfirmOverride(UnityAction<float> onConfirmMarkEdit)
    {
        // Translate confirm dialogue value
        float val = GetSpeedFromIndex(this.speedSelectionDropdown.value);
        // The dropdown index becomes a speed through the serialized array; for example, index 2
        // returns speedSelectionDropdownValues[2]. An index outside the array throws before the
        // controls are unlocked.
        onConfirmMarkEdit(val);

        // Enable toggle button again
        playPauseToggle.interactable = true;
        this.seekSlider.interactable = true;
    }

    private void HandleSpeedOnCancelOverride(UnityAction<float> onConfirmMarkEdit)
    {
        // Keep the mark's current value
        float val = this.intellimarkController.markBeingEdited.Value;
        // Cancel reports the mark's existing Value, so the caller receives a speed either way.
        onConfirmMarkEdit(val);

        // Enable toggle button again
        this.playPauseToggle.interactable = true;
        this.seekSlider.interactable = true;
    }

    public void ConfigureForCropAndZoom(UnityAction<float> onConfirmMarkEdit)
    {
        this.HideDropdowns();

        // Lock toggle 
        // Don't let use change position during cropAndZoom area selection
        this.playPauseToggle.interactable = false;
        this.seekSlider.interactable = false;

        // Configure texts
        this.SetMessage("Select Area to Zoom", null, () => HandleCropOnConfirmOverride(onConfirmMarkEdit), () => HandleCropOnCancelOverride(onConfirmMarkEdit));

        // Configure buttons
        this.editorUIControl.ShowMarkConfirmDialogue(true);

        // Set cropping stuff
        this.cropAreaBorder.SetActive(true);
        // While the area is being chosen, the border is shown and the mask is off, so content
        // outside the panel's mask becomes visible. Both crop callbacks undo this.
        this.videoPanelMask.enabled = false;

        // Set zoom level to 1
        this.videoPanelController.SetVideoScreenScale(1f);

    }

    public void ConfigureForLooping(UnityAction<int> onConfirmMarkEdit)
    {
        this.HideDropdowns();
        this.loopCountSelectionDropdown.gameObject.SetActive(true);

        // Configure texts
        this.SetMessage("How many times?", null, 
            () => HandleLoopOnConfirmOverride(onConfirmMarkEdit),
            () =>
            {
                // Bring mark into focus
                this.videoPanelController.SeekAll(intellimarkController.markBeingEdited.Time * 1000f);
                // Unlike the jump step, this seeks to the mark's Time rather than its Value, again
                // times 1000, and then reports the unchanged RepeatCount.
                HandleLoopOnCancelOverride(onConfirmMarkEdit);
            });

        // Configure buttons
        this.editorUIControl.ShowMarkConfirmDialogue(false);
    }

    private void HandleLoopOnConfirmOverride(UnityAction<int> onConfirmMarkEdit)
    {
        // Uses the same index-to-value lookup as speed, over loopCountSelectionValues.
        int val = GetLoopCountFromIndex(this.loopCountSelectionDropdown.value);
        Debug.Log("HandleLoopOnConf val: " + val);
        onConfirmMarkEdit(val);
    }

    private void HandleLoopOnCancelOverride(UnityAction<int> onConfirmMarkEdit)
    {
        int val = this.intellimarkController.markBeingEdited.RepeatCount; 
        Debug.Log("HandleLoopOnConf val: " + val);
        onConfirmMarkEdit(val);
    }

    private void HandleCropOnConfirmOverride(UnityAction<float> onConfirmMarkEdit)
    {
        // Confirm also reports -1. The chosen area stays on cropAreaBorder and is not passed as a
        // value.
        onConfirmMarkEdit(-1f);

        // Enable toggle button again
        this.playPauseToggle.interactable = true;
        this.seekSlider.interactable = true;

        // Reset cropping stuff
        this.cropAreaBorder.SetActive(false);
        this.videoPanelMask.enabled = true;
    }

    private void HandleCropOnCancelOverride(UnityAction<float> onConfirmMarkEdit)
    {
        // Restores the border from the mark's Offsets: entries 1 and 0 become offsetMax x and y,
        // and entries 3 and 2 become offsetMin x and y. Offsets must hold at least four entries.
        this.cropAreaBorder.GetComponent<RectTransform>().offsetMax      = new Vector2(this.intellimarkController.markBeingEdited.Offsets[1], this.intellimarkController.markBeingEdited.Offsets[0]);
        this.cropAreaBorder.GetComponent<RectTransform>().offsetMin      = new Vector2(this.intellimarkController.markBeingEdited.Offsets[3], this.intellimarkController.markBeingEdited.Offsets[2]);

        // Do one more zoom call so textures align properly
        FindObjectOfType<CropAndZoomHandler>().UpdateCropArea();

        // -1 marks a cancel event
        onConfirmMarkEdit(-1f);

        // Enable toggle button again
        this.playPauseToggle.interactable = true;
        this.seekSlider.interactable = true;

        // Reset cropping stuff
        this.cropAreaBorder.SetActive(false);
        this.videoPanelMask.enabled = true;
    }

    public void HideDropdowns()
    {
        // Unity's null check also skips unassigned or destroyed references, so the dialogue works
        // without either dropdown.
        if (this.speedSelectionDropdown)
        {
            this.speedSelectionDropdown.gameObject.SetActive(false);
        }

        if (this.loopCountSelectionDropdown)
        {
            this.loopCountSelectionDropdown.gameObject.SetActive(false);

        }
    }

    public float GetSpeedFromIndex(int index)
    {
        // The range check throws an IndexOutOfRangeException carrying the index, for example for
        // -1 or for Length.
        if (index < 0 || index >= this.speedSelectionDropdownValues.Length)
        {
            throw new System.IndexOutOfRangeException("index: " + index);
        }
        return this.speedSelectionDropdownValues[index];
    }

    public float GetSpeedFromIndexLiteral(int index)
    {
        float value = 0.0f;
        // A fixed table, separate from the serialized array: index 0 gives 1.0, index 4 gives 2.0
        // and index 10 gives 100.0. Any other index throws.
        switch (index)
        {
            case 0:
                value = 1.0f;
                break;
            case 1:
                value = 1.25f;
                break;
            case 2:
                value = 1.5f;
                break;
            case 3:
                value = 1.75f;
                break;
            case 4:
                value = 2.0f;
                break;
            case 5:
                value = 2.5f;
                break;
            case 6:
                value = 3.0f;
                break;
            case 7:
                value = 4.0f;
                break;
            case 8:
                value = 6.0f;
                break;
            case 9:
                value = 8.0f;
                break;
            case 10:
                value = 100.0f;
                break;
            default:
                throw new System.IndexOutOfRangeException("index: " + index);
        }
        return value;
    }


    public int GetLoopCountFromIndex(int index)
    {
        if (index < 0 || index >= this.loopCountSelectionValues.Length)
        {
            throw new System.IndexOutOfRangeException("index: " + index);
        }
        return this.loopCountSelectionValues[index];
    }

    public void ConfigureForNoMarkWarning(string message)
    {
        this.HideDropdowns();

        // Only the first callback is given, and it clears videoAlignmentTool.waitingForApply. The
        // second is null.
        SetMessage(message, null,
            () => HandleNoMarkOverride(),
            null);

        editorUIControl.ShowMarkConfirmDialogue(false);
    }

    private void HandleNoMarkOverride()
    {
        this.videoAlignmentTool.waitingForApply = false;
    }
}
