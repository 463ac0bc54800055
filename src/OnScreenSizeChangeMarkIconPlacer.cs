/*
 * Polls the screen size every frame. When it changes while a mark collection with a UniqueID other
 * than -1 is loaded, it clears the mark buttons and seek bar icons and rebuilds them for that
 * collection.
 */
using UnityEngine;

public class OnScreenSizeChangeMarkIconPlacer : MonoBehaviour
{
    private int screenWidth, screenHeight;

    public IntellimarkController intellimarkController;
    public UiIntellimarkInfoButtonController uiMarkButtonController;
    public VideoPanelController videoPanelController;
    public UiMarkSeekBarPlacer uiMarkSeekBarPlacer;


    private void Awake()
    {
        screenWidth = Screen.width;
        screenHeight = Screen.height;

    }

    private void Update()
    {

        if (videoPanelController.GetMarkCollection() != null)
        {
            if (videoPanelController.GetMarkCollection().UniqueID != -1)
            {
                if (Screen.width != screenWidth || Screen.height != screenHeight)
                {

                    // Everytime a screensize change happens, recolor/move the marks by just 
                    // calling the function that creates the icons again
                    this.uiMarkButtonController.RemoveAll();
                    this.uiMarkSeekBarPlacer.ClearIcons();

                    intellimarkController.AddMarkIconsToVideoPanel(videoPanelController.GetMarkCollection().UniqueID);

                    // The stored size is updated only after a rebuild, so a resize made while no
                    // collection is loaded is still acted on once one loads.
                    screenWidth = Screen.width;
                    screenHeight = Screen.height;
                }
            }
        }
    }

}
