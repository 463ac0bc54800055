/*
 * Sends an Intellimark file to an email address, either by posting it to a mailer web endpoint or
 * by sending it directly over SMTP. Both Share methods first save the record into a temp folder
 * under persistentDataPath and send that copy. They delete the copy afterward and report success
 * or failure through the UnityAction<bool> callback. The web path runs asynchronously in a
 * coroutine hosted on a throwaway GameObject and reports from OnUploadRequestComplete. The SMTP
 * path blocks the calling thread until sending finishes.
 */
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Mail;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

/// <summary>
/// A way of sending an Intellimark to an address; Share reports the outcome through its callback.
/// </summary>
public abstract class SharingController
{
}

public class WWWSharingController : SharingController
{
    const string URL = "https://app.example/videohop/api/mailer.php";
    /// <summary>
    /// Callback for the share in flight; a second Share before the first finishes replaces it and
    /// handler.
    /// </summary>
    UnityAction<bool> _OnShare;
    GameObject handler;
    public string tipText;

    // Keep in sync with PHP!
    const string KEY = "YOUR_MAILER_KEY";

    public static string TempPath
    {
        get { return Path.Combine(Application.persistentDataPath, "temp"); }
    }

    public void Cancel() { }

    public void Share(Intellimark record, string to, UnityAction<bool> OnShare)
    {
        var fileName = record.Name;
        // copy to readable location
        if(!Directory.Exists(TempPath))
        {
            Directory.CreateDirectory(TempPath);
        }
        // GetFileName drops any directories in record.Name, so the copy lands directly in the temp
        // folder.
        var name = Path.GetFileName(fileName);
        var filePath = Path.Combine(TempPath, name);
        record.SaveAs(filePath, false);

        // Appended after the caller's callback, so the temp copy is deleted only once the caller
        // has been told; delete errors are ignored. After this line OnShare is never null.
        OnShare += b =>
        {
            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                }
                catch (System.Exception)
                {
                }
            }
        };

        if (!File.Exists(filePath))
        {
            OnShare?.Invoke(false);
            // The failure callback, and with it the cleanup, runs before the exception reaches the
            // caller.
            throw new FileNotFoundException($"'{filePath}'");
        }

        _OnShare = OnShare;
        // This class is not a MonoBehaviour, so a new GameObject with DummyBehaviour hosts the
        // coroutine; OnUploadRequestComplete destroys it.
        handler = new GameObject(this.GetType().ToString());
        var mb = handler.AddComponent<DummyBehaviour>();
        mb.StartCoroutine(CR_Share(to, filePath, OnUploadRequestComplete));
    }

    IEnumerator CR_Share(string to, string fileName, UnityAction<UploadResponse> onRequestComplete)
    {
        if(!File.Exists(fileName))
        {
            Debug.LogErrorFormat("File not found: '{0}'", fileName);
            onRequestComplete.Invoke(null);
            yield break;
        }

        var form = new WWWForm();
        form.AddField("key", KEY);
        form.AddField("to", to);
        if (!string.IsNullOrEmpty(this.tipText))
        {
            form.AddField("msg", this.tipText);
        }
        form.AddField("file", "file");
        var bytes = File.ReadAllBytes(fileName);
        // The binary part reuses the field name "file" and sends the full temp path as its
        // filename.
        form.AddBinaryData("file", bytes, fileName, "text/imk");
        using var www = new WWW(URL, form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
            onRequestComplete.Invoke(null);
        }
        else
        {
            UploadResponse response = null;
            try
            {
                // Parse errors leave response null; an invalid response is only logged and is
                // still passed on.
                response = JsonUtility.FromJson<UploadResponse>(www.text);
            }
            catch (System.Exception e)
            {
                Debug.LogError("response: " + www.text);
                Debug.LogException(e);
            }
            if (response == null || !response.IsValid())
            {
                Debug.LogError("Bad response!");
            }
            onRequestComplete.Invoke(response);
        }
    }

    void OnUploadRequestComplete(UploadResponse response)
    {
        if(handler != null)
        {
            Object.Destroy(handler);
        }

        // Only status 200 counts as success; a null response covers missing files, network errors
        // and unparsable JSON.
        if(response == null || response.status != 200)
        {
            _OnShare?.Invoke(false);
            if (response != null)
            {
                Debug.LogError(response);
            }

            return;
        }

        _OnShare?.Invoke(true);
    }
}

public class SmtpSharingController : SharingController
{
    const string fromUser = "share@app.example";
    const string fromPassword = "YOUR_SMTP_PASSWORD";

    const string subject = "An Intellimark has been shared with you!";
    const string message = "Check out this cool Intellimark!\r\n\r\n" +
        "Get VideoHOP now: http://www.partner.example";
    const string smtpServer = "smtp.gmail.com";
    const int port = 587;

    public string tipText;
    string serverKey;

    public static string TempPath
    {
        get { return Path.Combine(Application.persistentDataPath, "temp"); }
    }

    public void Share (Intellimark record, string to, UnityAction<bool> OnShare)
    {
        if (!Directory.Exists(TempPath))
        {
            Directory.CreateDirectory(TempPath);
        }
        var filePath = Path.Combine(TempPath, Path.GetFileName(record.Name));
        record.SaveAs(filePath, false);

        // UNITY_SMTP_HOST and UNITY_SMTP_PORT point the mail at another server, spoken to without TLS.
        var host = System.Environment.GetEnvironmentVariable("UNITY_SMTP_HOST");
        var portSetting = System.Environment.GetEnvironmentVariable("UNITY_SMTP_PORT");
        var body = string.IsNullOrEmpty(tipText) ? message : tipText + "\r\n\r\n" + message;
        var shared = false;
        try
        {
            // Port text that is not a number makes int.Parse throw inside the try, so the share
            // reports false.
            using (var client = new SmtpClient(string.IsNullOrEmpty(host) ? smtpServer : host, string.IsNullOrEmpty(portSetting) ? port : int.Parse(portSetting)))
            using (var mail = new MailMessage(fromUser, to, subject, body))
            {
                client.EnableSsl = string.IsNullOrEmpty(host);
                client.Credentials = new NetworkCredential(fromUser, fromPassword);
                mail.Attachments.Add(new Attachment(filePath));
                client.Send(mail);
                shared = true;
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
        }
        // Disposing the MailMessage above also disposes its attachment, which releases the file
        // before deletion; File.Delete does not throw when the file is absent.
        File.Delete(filePath);
        OnShare?.Invoke(shared);
    }

    public void Cancel() { }
}
