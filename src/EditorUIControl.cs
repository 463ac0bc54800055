using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each panel is shown by an Animator bool parameter. The Show methods clear all of them first, so
/// at most one is true. A side button with fillCenter false marks the active section.
/// </summary>
public class EditorUIControl: MonoBehaviour //Manages the user interface in general
{                                           //panel fade transitions are handled here
    [SerializeField] GameObject markConfirmationPanel;
    public Animator uiAnimator; //keeps track of menu state
    [SerializeField] Button[] sideButtons;
    [SerializeField] FullScreenHandler_Holo fullscreenHandler;
    [SerializeField] IncrementButtonTextHandler incrementButtonTextHandler;

    // Start is called before the first frame update
    void Start()
    {
        // This replaces any reference assigned in the inspector, so an Animator must sit on this
        // same object.
        uiAnimator = GetComponent<Animator>();
        ShowSelectVideoPanel();
    }

    // Update is called once per frame
    void Update()
    {

        //esc exits menu panel, if menu panel is active
        if (Input.GetKeyDown("escape") && AppState.GetState(AppState.State.MouseInsideScreen)) //check if escape is pressed
        {
            // Escape only acts while the mouse is inside the screen, and it also cancels a pending
            // application quit.
            Application.CancelQuit();
            // These are the same flags ResetAllMenuStates clears, except ShowMarkConfirmDialogue.
            // Escape also leaves inputFieldIsInUse unchanged.
            uiAnimator.SetBool("ShowFilePanel", false); //go back to project files panel
            uiAnimator.SetBool("ShowAddPanel", false); //
            uiAnimator.SetBool("ShowShoppingPanel", false); //
            uiAnimator.SetBool("ShowUnsavedPanel", false);
            uiAnimator.SetBool("ShowInAppPurchasePanel", false);
            uiAnimator.SetBool("ShowSelectVideoPanel", false);
            uiAnimator.SetBool("ShowIMKSharePanel", false);
            uiAnimator.SetBool("ShowHelpPanel", false);
            uiAnimator.SetBool("ShowPlaylistPanel", false);

            // Restores the default 30 unit left and right insets of the confirmation panel.
            markConfirmationPanel.GetComponent<RectTransform>().offsetMax = new Vector2(-30f, markConfirmationPanel.GetComponent<RectTransform>().offsetMax.y);
            markConfirmationPanel.GetComponent<RectTransform>().offsetMin = new Vector2(30f, markConfirmationPanel.GetComponent<RectTransform>().offsetMin.y);
            for (int i = 0; i < sideButtons.Length; i++)
            {
                sideButtons[i].GetComponent<Image>().fillCenter = true;
            }

            // Escape also leaves fullscreen.
            if (fullscreenHandler.isFullScreen)
            {     
                fullscreenHandler.ToggleFullscreen();
    
            }
            
        }
    }
    //individual functions for each panel
    public void ShowFilePanel() //Panel names should closely match what file they are
    {
        // Calling this again while the panel is up closes it. The File, Add, Shopping, In-App
        // Purchase and Help panels toggle the same way.
        if (!uiAnimator.GetBool("ShowFilePanel")) //If the File panel is not currently up, 
        {
            ResetAllMenuStates();
            uiAnimator.SetBool("ShowFilePanel", true); //set File panel flag to true  
            // The side button indices are 0 for File and IMK Share, 1 for Add and Select Video, 2
            // for Shopping and In-App Purchase, and 3 for Help. sideButtons therefore needs at
            // least four entries.
            sideButtons[0].GetComponent<Image>().fillCenter = false;
        }
        else ResetAllMenuStates();
    }
    public void ShowAddPanel() //Editor Add Panel Panel
    {
        if (!uiAnimator.GetBool("ShowAddPanel")) //If Add panel is not currently up, 
        {
            ResetAllMenuStates();
            uiAnimator.SetBool("ShowAddPanel", true); //set panel menu state flag
            sideButtons[1].GetComponent<Image>().fillCenter = false;

        }
        else ResetAllMenuStates();

    }
    /// <summary>
    /// This never toggles. Start calls it, so it is the first panel shown.
    /// </summary>
    public void ShowSelectVideoPanel()
    {
        ResetAllMenuStates();
        uiAnimator.SetBool("ShowSelectVideoPanel", true);
        sideButtons[1].GetComponent<Image>().fillCenter = false;
    }
    public void ShowShoppingPanel() //Cart panel
    {
        if (!uiAnimator.GetBool("ShowShoppingPanel")) //if menu is not already up show it
        {
            ResetAllMenuStates();
            uiAnimator.SetBool("ShowShoppingPanel", true);
            sideButtons[2].GetComponent<Image>().fillCenter = false;
            // Flagged while the shopping or IMK share panel is open. ResetAllMenuStates clears it
            // again.
            incrementButtonTextHandler.inputFieldIsInUse = true;
        }
        else ResetAllMenuStates();
    }
    public void ShowInAppPurchasePanel() //Buy VideoHop Panel
    {
        if (!uiAnimator.GetBool("ShowInAppPurchasePanel")) //if menu is not already up show it
        {
            ResetAllMenuStates();
            uiAnimator.SetBool("ShowInAppPurchasePanel", true);
            sideButtons[2].GetComponent<Image>().fillCenter = false;

        }
        else ResetAllMenuStates();
    }
    public void ShowIMKSharePanel() //IMK Form
    {
        ResetAllMenuStates();
        uiAnimator.SetBool("ShowIMKSharePanel", true);
        sideButtons[0].GetComponent<Image>().fillCenter = false;
        incrementButtonTextHandler.inputFieldIsInUse = true;
    }

    public void ShowUnsavedPanel() //IMK Unsaved Panel
    {
        ResetAllMenuStates();
        uiAnimator.SetBool("ShowUnsavedPanel", true);
    }
    public void ShowHelpPanel()
    {
        if (!uiAnimator.GetBool("ShowHelpPanel")) //if menu is not already up show it
        {
            ResetAllMenuStates();
            uiAnimator.SetBool("ShowHelpPanel", true);
            sideButtons[3].GetComponent<Image>().fillCenter = false;

        }
        else ResetAllMenuStates();

    }
    public void ShowMarkConfirmDialogue(bool widerDialogue = false)
    {
        // The reset runs first, so the 30 unit insets it sets do not overwrite the 100 unit insets
        // applied below.
        ResetAllMenuStates();
        uiAnimator.SetBool("ShowMarkConfirmDialogue", true);
        if (widerDialogue)
        {

            // Left and right insets become 100 instead of 30. They stay until the next reset or
            // Escape.
            markConfirmationPanel.GetComponent<RectTransform>().offsetMax = new Vector2(-100f, markConfirmationPanel.GetComponent<RectTransform>().offsetMax.y);
            markConfirmationPanel.GetComponent<RectTransform>().offsetMin = new Vector2(100f, markConfirmationPanel.GetComponent<RectTransform>().offsetMin.y);
        }
    }

    public void ShowPlaylistPanel()
    {
        ResetAllMenuStates();
        uiAnimator.SetBool("ShowPlaylistPanel", true);
    }


    public void ResetAllMenuStates()
    {

        uiAnimator.SetBool("ShowFilePanel", false);
        uiAnimator.SetBool("ShowAddPanel", false);
        uiAnimator.SetBool("ShowShoppingPanel", false);
        uiAnimator.SetBool("ShowUnsavedPanel", false);
        uiAnimator.SetBool("ShowInAppPurchasePanel", false);
        uiAnimator.SetBool("ShowSelectVideoPanel", false);
        uiAnimator.SetBool("ShowIMKSharePanel", false);
        uiAnimator.SetBool("ShowHelpPanel", false);
        uiAnimator.SetBool("ShowMarkConfirmDialogue", false);
        uiAnimator.SetBool("ShowPlaylistPanel", false);

        markConfirmationPanel.GetComponent<RectTransform>().offsetMax = new Vector2(-30f, markConfirmationPanel.GetComponent<RectTransform>().offsetMax.y);
        markConfirmationPanel.GetComponent<RectTransform>().offsetMin = new Vector2(30f, markConfirmationPanel.GetComponent<RectTransform>().offsetMin.y);
        for (int i = 0; i < sideButtons.Length; i++)
        {
            sideButtons[i].GetComponent<Image>().fillCenter = true;
        }
        
        incrementButtonTextHandler.inputFieldIsInUse = false;
        
    }

}
