using UnityEngine;
using UnityEngine.UI;

public class WebCamDisplay : MonoBehaviour {
    
    [SerializeField]
    private GameObject webCamSelectionPanel;
    [SerializeField]
    private SetUpWizardHandler setUpWizardHandler;
    [SerializeField]
    private Texture2D blackTexture;

    //open prompt for selecting webcam stream to be displayed on the target screen
    public void OpenWebCamSelection() {
        // A child count of 2 is treated as no webcam entries left to pick, so a message is shown
        // instead of the empty panel.
        if (webCamSelectionPanel.transform.childCount == 2) {
            ModalPanel.Instance.ShowOkMessage("There are no more webcam streams that have not already been added to the presentation.",
                null, "OK");
            return;
        }
        webCamSelectionPanel.SetActive(true);
    }
	
    //set displayUGUI's defaultTexture to webcam texture and play the webcam
    public static void Set(VideoPanel videoPanel, WebCamTexture webCamTexture) {
        videoPanel.displayUGui._defaultTexture = webCamTexture;
        // The image gets an identity rotation on Android, otherwise it is turned
        // 180 degrees about Y, which mirrors it horizontally.
        if(PlatformCheck.IsPlatform(PlatformCheck.Platform.oy)){
            videoPanel.displayUGui.rectTransform.rotation = Quaternion.identity;
        }else{
            videoPanel.displayUGui.rectTransform.rotation = new Quaternion(0, 180, 0, 0);
        }
        webCamTexture.Play();
    }

    //set displayUGUI defaultTexture to black, and call Clear function
    public void Remove(VideoPanel videoPanel, WebCamTexture webCamTexture) {
        // The first character of the texture name is dropped to get the key passed to
        // setUpWizardHandler.AddNewWebcamPanel.
        string funkyName = webCamTexture.name.Substring(1);
        // The black texture is set before Clear, so Clear's equality check fails and the black
        // texture stays in place.
        videoPanel.displayUGui._defaultTexture = blackTexture;
        Clear(videoPanel, webCamTexture);
        //reset webcam button state
        setUpWizardHandler.AddNewWebcamPanel(funkyName);
    }

    //clear texture, and pause webcam
    public static void Clear(VideoPanel videoPanel, WebCamTexture webCamTexture) {
        // The default texture is only cleared when it still points at this webcam, so a texture
        // assigned since then is kept.
        if (videoPanel.displayUGui._defaultTexture == webCamTexture) {
            videoPanel.displayUGui._defaultTexture = null;
        }
        webCamTexture.Stop();
        videoPanel.displayUGui.rectTransform.rotation = Quaternion.identity;
        // The texture is destroyed, so callers must not use webCamTexture after Clear.
        Destroy(webCamTexture);
    }

}
