/*
 * Each action reads the current Intellimark through the serialized controller. The two email paths
 * stop with a warning when the typed address fails the check, while Upload and the Android share
 * work from a copy written to the sharing temp folder. Every result ends in OnShared's single OK
 * dialog.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The IMK share panel: sends the current Intellimark to the typed address (through the mailer or
/// by SMTP), uploads it, or hands it to the Android share intent, and shows the outcome.
/// </summary>
public class ShareIntellimarkController : MonoBehaviour
{
    [SerializeField] private IntellimarkController intellimarkController;
    [SerializeField] private InputField addressField;

    public static bool IsValidEmail(string email)
    {
        return Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
    }

    public void ShareByEmail()
    {
        if (CheckAddress())
        {
            new WWWSharingController().Share(intellimarkController.intellimark, addressField.text, OnShared);
        }
    }

    public void ShareBySmtp()
    {
        if (CheckAddress())
        {
            new SmtpSharingController().Share(intellimarkController.intellimark, addressField.text, OnShared);
        }
    }

    public void Upload()
    {
        // A missing response or any status other than 200 counts as failure.
        WWWFileUploadHandler.Instance.Upload(WriteTempCopy(), response =>
        {
            OnShared(response != null && response.status == 200);
        });
    }

    public void ShareOnAndroid()
    {
        new ShareAndroid(ShareAndroid.ShareType.FILE, WriteTempCopy());
    }

    bool CheckAddress()
    {
        if (!IsValidEmail(addressField.text))
        {
            ModalPanel.Instance.ShowOkMessage("Please enter a valid email address.", null);
            return false;
        }
        return true;
    }

    string WriteTempCopy()
    {
        Directory.CreateDirectory(WWWSharingController.TempPath);
        // Only the file-name part of Name is kept, so the copy always lands directly inside
        // TempPath.
        string path = Path.Combine(WWWSharingController.TempPath, Path.GetFileName(intellimarkController.intellimark.Name));
        intellimarkController.intellimark.SaveAs(path, false);
        return path;
    }

    void OnShared(bool success)
    {
        ModalPanel.Instance.ShowOkMessage(success ? "The Intellimark has been shared." : "The Intellimark could not be shared. Please check your internet connection and try again.", null);
    }
}
