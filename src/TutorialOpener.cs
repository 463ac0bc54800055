/*
 * Opens a fixed web page when OpenTutorial is invoked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Newtonsoft.Json;

public class TutorialOpener : MonoBehaviour
{
    public void OpenTutorial(){
        Application.OpenURL("http://www.studio.example/videohop");
    }
}
