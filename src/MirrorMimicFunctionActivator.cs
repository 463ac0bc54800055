/*
 * Finds webcams, shows each new one as a live preview option, and plays the chosen camera in a
 * panel sized to fit its parent. Start runs a loop that launches a setup pass every 2.5 s, and the
 * static addingNewWebcam flag keeps those passes from overlapping. The textures list holds the
 * preview textures in the order their options were created. SelectWebcam tears down all previews
 * and plays the chosen device. CloseCurrentWebcamTexture stops that device and rescans, so it can
 * be listed again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

public class MirrorMimicFunctionActivator : MonoBehaviour
{
    [SerializeField]
    private GameObject webcamInfoButton, webcamOptionPrefab;
    [SerializeField]
    private Canvas mainCanvas;
    [SerializeField]
    private RawImage webcamPanel;
    [SerializeField]
    private Texture2D blackTexture;
    [SerializeField]
    private EditorUIControl editorUIControl;
    [SerializeField]
    private Button ExitFullscreenButton;
    [SerializeField]
    private Button[] videoControlButtons;

    /// <summary>
    /// Preview textures, one per option added by NewWebcamSetup. SelectWebcam maps an option to its
    /// entry by the option's sibling index minus one.
    /// </summary>
    private List<WebCamTexture> textures = new List<WebCamTexture>();
    private WebCamTexture currentInUseTexture;
    /// <summary>
    /// Public and static, so it is shared by every instance; it stays set for the whole of a setup
    /// pass.
    /// </summary>
    public static bool addingNewWebcam;
    
    void Start()
    {
        StartCoroutine(ListWebcamDevices());
    }

    void UI_PopUp_UpdateUI()
    {
        foreach (Button button in videoControlButtons)
        {
            button.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Checks for new devices every 2.5 s, skipping a pass while a setup is running; Start starts
    /// this loop.
    /// </summary>
    IEnumerator ListWebcamDevices()
    {
        while (true)
        {
            yield return new WaitForSeconds(2.5f);

            if (!addingNewWebcam)
            {
                StartCoroutine(NewWebcamSetup());
            }
        }
    }

    /// <summary>
    /// For each device that is neither in textures nor the one in use (whose name is shown in the
    /// info button's fourth child), starts a preview and waits 0.25 s. If ModalPanelLog has flagged
    /// an error by then, the modal is cancelled, the flag is reset and the texture is stopped,
    /// removed and destroyed. Otherwise an option is cloned from the prefab and given the texture
    /// and device name. A failed device is no longer in textures, so it is tried again on the next
    /// pass.
    /// </summary>
    IEnumerator NewWebcamSetup()
    {
        // Set before the first wait, so the loop in ListWebcamDevices does not start a second pass
        // in the meantime.
        addingNewWebcam = true;

        yield return new WaitForSeconds(.5f);

        bool deviceNameMatches;

        for (int i = 0; i < WebCamTexture.devices.Length; i++)
        {
            deviceNameMatches = false;

            for (int j = 0; j < textures.Count; j++)
            {
                if (WebCamTexture.devices[i].name == textures[j].deviceName)
                {
                    deviceNameMatches = true;
                }
            }

            if (!deviceNameMatches && WebCamTexture.devices[i].name != webcamInfoButton.transform.GetChild(3).GetComponent<Text>().text)
            {
                WebCamTexture webcamTexture = new WebCamTexture();
                webcamTexture.deviceName = WebCamTexture.devices[i].name;
                textures.Add(webcamTexture);
                webcamTexture.Play();

                yield return new WaitForSeconds(.25f);

                if (!ModalPanelLog.errorIsDetected)
                {
                    GameObject newWebcamOption = Instantiate(webcamOptionPrefab);
                    newWebcamOption.transform.SetParent(webcamOptionPrefab.transform.parent);
                    newWebcamOption.transform.localScale = Vector3.one;
                    newWebcamOption.gameObject.SetActive(true);
                    newWebcamOption.transform.GetChild(0).GetComponent<RawImage>().texture = webcamTexture;
                    newWebcamOption.transform.GetChild(1).GetComponent<Text>().text = webcamTexture.deviceName;
                }
                else
                {
                    ModalPanel.Instance.CancelButton.onClick.Invoke();
                    ModalPanelLog.errorIsDetected = false;
                    webcamTexture.Stop();
                    textures.Remove(webcamTexture);

                    Destroy(webcamTexture);
                }
                webcamTexture = null;
            }

            deviceNameMatches = false;
        }

        addingNewWebcam = false;
    }

    /// <summary>
    /// Stops and destroys every active preview along with its option, then starts the chosen device
    /// and shows it in the panel. Only active siblings are touched, so inactive ones such as a
    /// template stay in place.
    /// </summary>
    public void SelectWebcam(GameObject webcamOption)
    {
        string webcamName = webcamOption.transform.GetChild(1).GetComponent<Text>().text;

        foreach (Transform textureSource in webcamOption.transform.parent)
        {
            if (textureSource.gameObject.activeSelf)
            {
                textureSource.transform.GetChild(0).GetComponent<RawImage>().texture = null;

                textures[textureSource.GetSiblingIndex() - 1].Stop();
                Destroy(textures[textureSource.GetSiblingIndex() - 1]);
                textures[textureSource.GetSiblingIndex() - 1] = null;
                Destroy(textureSource.gameObject);
            }
        }

        // A fresh list means the next scan knows no devices, so every camera except the selected
        // one is offered again.
        textures = new List<WebCamTexture>();

        WebCamTexture webcamTexture = new WebCamTexture();
        webcamTexture.deviceName = webcamName;

        webcamTexture.Play();

        webcamPanel.texture = webcamTexture;

        Rect canvasRect = RectTransformUtility.PixelAdjustRect(webcamPanel.rectTransform.parent.GetComponent<RectTransform>(), mainCanvas);

        // Scales the panel so that the texture height fills the parent's pixel height; for
        // example, a 540-pixel parent and a 1080-pixel texture give a scale of 0.5.
        float scale = canvasRect.height / webcamTexture.height;

        webcamPanel.rectTransform.sizeDelta = new Vector2(webcamTexture.width, webcamTexture.height);
        webcamPanel.transform.localScale = scale * Vector3.one;
        currentInUseTexture = webcamTexture;

        // The info button's first two children switch between the in-use and idle looks, and
        // CloseCurrentWebcamTexture switches them back.
        webcamInfoButton.transform.GetChild(0).gameObject.SetActive(true);
        webcamInfoButton.transform.GetChild(1).gameObject.SetActive(false);

        webcamInfoButton.transform.GetChild(3).GetComponent<Text>().text = webcamName;
    }

    public void CloseCurrentWebcamTexture()
    {
        webcamPanel.GetComponent<RawImage>().texture = blackTexture;

        currentInUseTexture.Stop();
        Destroy(currentInUseTexture);
        currentInUseTexture = null;

        webcamInfoButton.transform.GetChild(0).gameObject.SetActive(false);
        webcamInfoButton.transform.GetChild(1).gameObject.SetActive(true);
        webcamInfoButton.transform.GetChild(3).GetComponent<Text>().text = "Webcam";

        // Rescans at once, so the released camera reappears as an option without waiting for the
        // loop.
        StartCoroutine(NewWebcamSetup());
    }

    /// <summary>
    /// A 180-degree turn about Y mirrors the image horizontally, and a second call restores it.
    /// </summary>
    public void RotateWebcamPanel()
    {
        webcamPanel.GetComponent<RectTransform>().Rotate(new Vector3(0, 1, 0), 180);
    }
}
