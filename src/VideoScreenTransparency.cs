using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VideoScreenTransparency : MonoBehaviour {

    public RenderHeads.Media.AVProVideo.DisplayUGUI display;
    //change the alpha value of the DisplayUGUI
  
    public void SetAlpha(float a) {
        // Copies the color out, changes only alpha and assigns it back, because Color is a struct
        // and display.color returns a copy.
        Color tmp = display.color;
        tmp.a = a;
        display.color = tmp;
    }

}
