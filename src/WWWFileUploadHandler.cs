/*
 * Posts a local file as multipart form data to a fixed server endpoint and hands the parsed JSON
 * reply to a callback. A single component instance is found or created on demand, and extra ones
 * remove themselves; Upload runs the request as a coroutine on that instance. The callback
 * receives null when the file is missing, the request errors or parsing throws, and otherwise the
 * parsed response, even one that fails IsValid.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Deals with uploading files to the server using WWW.
/// </summary>
public class WWWFileUploadHandler : MonoBehaviour
{
	/// <summary>
    /// Stores the script instance.
    /// </summary>
	public static WWWFileUploadHandler Instance
	{
		get
		{
			// Looks for an existing component first and creates a new GameObject for it only when
			// none is in the scene.
			if (instance == null)
			{
				instance = FindObjectOfType<WWWFileUploadHandler>();

				if (instance == null)
				{
					instance = new GameObject("[WWWFileUploadHandler]").AddComponent<WWWFileUploadHandler>();
				}
			}

			return instance;
		}
	}

	/// <summary>
    /// Destroys script if more than one instance.
    /// </summary>
	private void Awake()
	{
		if (Instance != this)
		{
			// Only the duplicate component is removed; its GameObject stays.
			DestroyImmediate(this);
		}
	}

	/// <summary>
    /// Starts upload coroutine.
    /// </summary>
	public void Upload(string fileName, UnityAction<UploadResponse> callback)
	{
		StartCoroutine(CR_Upload(fileName, callback));
	}

	/// <summary>
    /// Uploads a file to the server using WWW.
    /// </summary>
	IEnumerator CR_Upload(string fileName, UnityAction<UploadResponse> callback)
	{
		// test to see if we can find the file...
		if (!System.IO.File.Exists(fileName))
		{
			Debug.LogErrorFormat("File not found: '{0}'", fileName);
            callback(null);
			yield break;
		}

		// form the POST data
		var form = new WWWForm();
		form.AddField("action", "imk_upload");
		form.AddField("file", "file");

		// load file bin and attach
		var fileData = System.IO.File.ReadAllBytes(fileName);
		// The file bytes go under the form field named file, with the given path as the file name.
		form.AddBinaryData("file", fileData, fileName, "text/imk");

		// make the POST request
		using var www = new WWW(URL, form);
		yield return www;

		// check if www did well or error...
		if (!string.IsNullOrEmpty(www.error))
		{
			// there was some error returned
			Debug.LogError(www.error);
			callback(null);
		}
		else
		{
			// Lets process the result of the text..
			UploadResponse response = null;

			try
			{
				// A parse exception is logged and leaves response null.
				response = JsonUtility.FromJson<UploadResponse>(www.text);
			}
			catch (System.Exception ex)
			{
				Debug.LogError("response: " + www.text);
				Debug.LogException(ex);
			}

			if (response == null || !response.IsValid())
			{
				Debug.LogError("Bad response!");
			}

			// return the response
			callback(response);
		}
	}

	private static WWWFileUploadHandler instance; // Creates a singleton.
	private string URL = "https://www.upload.example/videohop/api/imkupload.php"; // The file upload endpoint.
}


/// <summary>
/// JsonUtility fills status and message by field name, so these names must match the reply's keys.
/// </summary>
[Obfuscator.DoNotObfuscateClass]
public class UploadResponse
{
	public int status; // Upload status.
	public string message; // Upload message.

	/// <summary>
    /// Checks if the upload status is valid.
    /// </summary>
	public bool IsValid()
	{
		// A valid response needs a positive status and a non-empty message; status 1 with message
		// "ok" passes, while status 0 does not.
		if(status <= 0 || string.IsNullOrEmpty(message))
		{
			return false;
		}
		return true;
	}

	/// <summary>
    /// Converts the UploadResponse information to a formatted string.
    /// </summary>
	public override string ToString()
	{
		return string.Format("status: {0}  message: '{1}'", status, message);
	}
}
