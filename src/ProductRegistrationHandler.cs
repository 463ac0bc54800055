/*
 * Decides at startup whether this device counts as registered, and from that whether the store
 * button and watermark show. Registration is a file in persistent storage holding the device's
 * unique identifier XOR-ed with a fixed key; IsPreviouslyRegisteredDevice XORs it back and
 * compares. The email and license fields are checked as the user types, and CheckLicense sends
 * them through LicenseRegistrar. A success status in RegisterResponse writes that file. A launch
 * counter kept in PlayerPrefs drives a first-launch terms prompt and a recurring registration
 * prompt.
 */
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ProductRegistrationHandler : MonoBehaviour {
  [SerializeField] private InputField emailAddressField;
  [SerializeField] private Text invalidAddressText;
  [SerializeField] private Image validAddressIndicator;
  [SerializeField] private InputField licenseField;
  [SerializeField] private Text invalidLicenseText;
  [SerializeField] private Image validLicenseIndicator;
  [SerializeField] private GameObject registrationDialogueWindow;
  [SerializeField] WatermarkController watermark;
  [SerializeField] GameObject storeButton;
  [SerializeField] private Button purchaseButton;
  [SerializeField] private EditorUIControl editorUIControl;
  [SerializeField] private DemoVideoHandler demoVideoHandler;

  private int runCount;

  private string regFile => Path.Combine(Application.persistentDataPath, "app.dat");

  const string ENC_KEY = "YOUR_ENCRYPTION_KEY";
  const string GEN_ERR = "Oops something went wrong! Please check your internet connection and try again.";

  void Awake() {
    // A missing key reads as 1, so the first launch sees 1 and stores 2; each launch leaves its
    // own number plus one for the next.
    runCount = PlayerPrefs.GetInt("runCount", 1);
    PlayerPrefs.SetInt("runCount", runCount + 1);

    if (UnityUsed.Equals(UnityUsed.URPOnwards)) {
      purchaseButton.gameObject.SetActive(false);
    }

    if (IsPreviouslyRegisteredDevice()) {
      AlreadyRegisteredConfiguration();
    } else {
      // Unregistered URPOnwards launches 4, 8, 12 and so on get the prompt; declining adds one
      // more to the stored count, so after declining on launch 4 the next launch reads 6.
      if (runCount % 4 == 0 && UnityUsed.Equals(UnityUsed.URPOnwards)) {
        ModalPanel.Instance.ShowYesNoWithLabels(
          "Would you like to register your device to remove the watermark?",
          () => { this.editorUIControl.ShowInAppPurchasePanel(); },
          () => { PlayerPrefs.SetInt("runCount", PlayerPrefs.GetInt("runCount") + 1); },
          "Buy",
          "No, thanks"
        );
      }
    }

    // First launch only, and only in URPOnwards mode; menus are reset before the terms modal,
    // whose "Read Policy" opens the policy page in the browser while "Agree" runs an empty
    // callback.
    if (runCount == 1) {
      if (UnityUsed.Equals(UnityUsed.URPOnwards)) {
        editorUIControl.ResetAllMenuStates();
        ModalPanel.Instance.ShowYesNoWithLabelsAndFlag(
          "By using this app you are agreeing to our terms of service and privacy policy.",
          () => { Application.OpenURL("https://www.welnovikinc.com/videohop/privacy.html"); },
          // give user the option to leave the app or accept the TOS
          () => { return; },
          "Read Policy",
          "Agree",
          false);
      }
    }
  }

  // for debug purposes
  public void DecrementRunCount() {
    // Works on the stored count, which is one ahead of runCount: a stored 2 becomes 5 so the next
    // launch reads 5, and any other value drops by one.
    runCount = PlayerPrefs.GetInt("runCount");
    if (runCount == 2) {
      PlayerPrefs.SetInt("runCount", 5);
      return;
    }
    PlayerPrefs.SetInt("runCount", runCount - 1);
  }
  
  void AlreadyRegisteredConfiguration() {
    if (!UnityUsed.Equals(UnityUsed.URPOnwards)) {
      storeButton.SetActive(false);
    }

    storeButton.SetActive(false);
    watermark.disabled = true;
  }

  public void OnClickPurchaseButton() {
    if (UnityUsed.Equals(UnityUsed.URPOnwards)) {
      ModalPanel.Instance.ShowYesNoWithLabels(
        "Would you like to register your device to remove the watermark?",
        () => {
        },
        () => {
        },
        "Buy",
        "No, thanks"
      );
      return;
    }

    registrationDialogueWindow.SetActive(true);
  }

  public void EmailAddressFormat() {
    if (!ShareIntellimarkController.IsValidEmail(emailAddressField.text)) {
      invalidAddressText.gameObject.SetActive(true);
      validAddressIndicator.gameObject.SetActive(false);
    }
    else {
      invalidAddressText.gameObject.SetActive(false);
      validAddressIndicator.gameObject.SetActive(true);
    }
  }

  public bool HasCustomerInformation() {
    // 29 characters is a full license as SerialNumberFormat builds it: six groups of four
    // separated by five dashes.
    return ShareIntellimarkController.IsValidEmail(emailAddressField.text) && licenseField.text.Length >= 29;
  }

  public void HideRegisteredInformation() {
    registrationDialogueWindow.SetActive(false);
  }

  /// <summary>
  /// Under 29 characters, when the text reaches 5, 10, 15, 20 or 25 characters and does not end in
  /// a dash, a dash goes in before the last character, so typing "ABCDE" becomes "ABCD-E". At 29
  /// the field locks until a failed RegisterResponse unlocks it.
  /// </summary>
  public void SerialNumberFormat() {
    if (licenseField.text.Length < 29) {
      invalidLicenseText.gameObject.SetActive(true);
      validLicenseIndicator.gameObject.SetActive(false);
      string serialDash = licenseField.text;
      if (serialDash.Length == 5 || serialDash.Length == 10 || serialDash.Length == 15 || serialDash.Length == 20 ||
          serialDash.Length == 25) {
        if (serialDash[serialDash.Length - 1].CompareTo('-') != 0) {
          serialDash = serialDash.Substring(0, serialDash.Length - 1) + "-" +
                       serialDash.Substring(serialDash.Length - 1);
          licenseField.text = serialDash;
          licenseField.caretPosition = licenseField.text.Length;
        }
      }
    }
    else {
      invalidLicenseText.gameObject.SetActive(false);
      validLicenseIndicator.gameObject.SetActive(true);
      licenseField.interactable = false;
    }
  }

  public void CheckLicense() {
    string email = emailAddressField.text;
    // Only the key is upper-cased; the registrar's reply comes back through RegisterResponse.
    string licenseKey = licenseField.text.ToUpper();
    var j = new LicenseRegistrar(email, licenseKey, RegisterResponse);
  }

  private void RegisterResponse(UploadResponse ur) {
    // A null reply only logs the generic error, leaving the dialogue and the locked license field
    // as they are.
    if (ur == null) {
      Debug.LogError(GEN_ERR);
      return;
    }

    string email = emailAddressField.text;
    string serial = licenseField.text;

    switch (ur.status) {
      case 200:
      case 208:
        registrationDialogueWindow.SetActive(false);
        StoreRegisteredDevice();
        AlreadyRegisteredConfiguration();
        ModalPanel.Instance.ShowMessage("Registration successful. Thank you!");
        // menu reset to avoid null sprite errors when viewing IAP after registering;
        editorUIControl.ResetAllMenuStates();
        break;
      default:
        // Unlocks the field that SerialNumberFormat locked at 29 characters, so the key can be
        // corrected.
        licenseField.interactable = true;
        ModalPanel.Instance.ShowOkMessage("Invalid email or serial number, please try again.", null, "OK");
        break;
    }
  }

  public void RemoveWatermark() {
    StoreRegisteredDevice();
    watermark.disabled = true;
  }

  void StoreRegisteredDevice() {
    // save info for device
    File.WriteAllText(this.regFile, GetEncryptedDeviceId(), Encoding.ASCII);
  }

  public void OnClickUndo() {
    File.Delete(regFile);
    storeButton.SetActive(true);
    this.watermark.enabled = true;
  }

  string GetEncryptedDeviceId() {
    return Crypt(SystemInfo.deviceUniqueIdentifier, ENC_KEY);
  }

  public bool IsPreviouslyRegisteredDevice() {
    if (File.Exists(regFile)) {
      // Crypt undoes itself, so XOR-ing the file content again gives back the stored identifier.
      string storedDeviceId = Crypt(File.ReadAllText(regFile), ENC_KEY);
      Debug.LogFormat("storedDeviceId: '{0}'  SysInfo: '{1}'", storedDeviceId,
        SystemInfo.deviceUniqueIdentifier);
      return SystemInfo.deviceUniqueIdentifier == storedDeviceId;
    } else {
      Debug.Log("Not registered");
      return false;
    }
  }

  /// <summary>
  /// XORs each character with the key character at the same position modulo the key length, so a
  /// second pass restores the input. With a three-character key, text index 3 reuses key index 0,
  /// and code 65 XOR 3 gives 66, which XOR 3 gives 65 again. Empty text gives an empty string.
  /// </summary>
  private string Crypt(string txt, string key) {
    var res = new StringBuilder();
    for (int i = 0, j = 0; i < txt.Length; i++) {
      char ch = txt[i];
      char k = key[j++];
      if (j >= key.Length) {
        j = 0;
      }

      res.Append((char) (ch ^ k));
    }

    return res.ToString();
  }

  public void BuyLicense() {
    Application.OpenURL("https://welnovikinc.com/videohop/getlicense.php");
  }
}
