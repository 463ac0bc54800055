using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class VersionChecker : MonoBehaviour
{
    [SerializeField]
    private Text updatePanelHeaderText;
    private const string URL = "https://studio.example/videohop/api/version.php";
    public UnityEvent OnUpdateFound = new UnityEvent();
    public UnityEvent OnUpdated = new UnityEvent();

    void Start()
    {
        // The check runs at startup only when no playlist save exists. Otherwise UpdateVersionText
        // must be called from elsewhere.
        if (!ShareManager.DoesFileExist(ShareManager.SaveType.PlaylistSave))
        {
            UpdateVersionText();
        }
    }

    /// <summary>
    /// A quick test to see if the version comparison works - only used for dev
    /// </summary>
    public void DebugTestVersionComparison()
    {
        Version A = new Version("0.0.1");
        Version B = new Version("0.1.0");
        Version C = new Version("1.0.0");

        Debug.LogFormat("{0} is newer {1}? {2}", B, A, B.IsNewerThan(A));
        Debug.LogFormat("{0} is newer {1}? {2}", C, B, C.IsNewerThan(B));
        Debug.LogFormat("{0} is newer {1}? {2}", C, A, C.IsNewerThan(A));
        Debug.LogFormat("{0} is newer {1}? {2}", A, B, A.IsNewerThan(B));
    }

    public void UpdateVersionText()
    {
        StartCoroutine(CheckVersion());
    }

    /// <summary>
    /// Contact the server, check for latest version
    /// </summary>
    /// <returns></returns>
    IEnumerator CheckVersion()
    {
        using WWW www = new WWW(URL);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogErrorFormat("Failed to get response from server at '{0}'. Error: {1}", URL, www.error);
            yield break;
        }

        UploadResponse response = null;
        try
        {
            // The body is expected to be JSON whose message field holds the latest version as
            // "x.y.z". A parse failure is logged with the raw body and rethrown.
            response = JsonUtility.FromJson<UploadResponse>(www.text);
        }
        catch (System.Exception e)
        {
            Debug.LogError("response: " + www.text);
            Debug.LogException(e);
            throw;
        }
        if (response == null || !response.IsValid())
        {
            Debug.LogError("Bad response!");
            yield break;
        }

        // Application.version must also be exactly three numeric parts, or the Version constructor
        // throws and the coroutine stops.
        Version currentVersion = new Version(Application.version);
        Version latestVersion = new Version(response.message);

        if (latestVersion.IsNewerThan(currentVersion))
        {
            Debug.Log("New version found: v" + response.message);

            // The flag persists across runs. When a later check finds no newer version while the
            // flag is 1, the update is taken as installed and the "what's new" panel is shown
            // once.
            PlayerPrefs.SetInt("readyToUpdate", 1);

            OnUpdateFound.Invoke();
        }
        else
        {
            if (PlayerPrefs.GetInt("readyToUpdate") == 1)
            {
                PlayerPrefs.SetInt("readyToUpdate", 0);
                updatePanelHeaderText.text = "What's new in v" + Application.version;
                OnUpdated.Invoke();
            }
        }
    }

    //if an anomaly occurs (file is loaded after start, file path was not correct, we need to call the varification again)
    public void DisplayAvailableUpdate()
    {
        // A fresh request is issued, and the text is read once it completes.
        WWW www = new WWW(URL);
        StartCoroutine(DisplayUpdateWithDelay(www));
    }

    IEnumerator DisplayUpdateWithDelay(WWW www)
    {
        using WWW request = www;
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogErrorFormat("Failed to get response from server at '{0}'. Error: {1}", URL, www.error);
            yield break;
        }
        UploadResponse response = JsonUtility.FromJson<UploadResponse>(www.text);
        ModalPanel.Instance.ShowYesNo("A new version of VideoHop is available [v" + response.message + "]. Would you like to update?", FetchUpdate, delegate
        {
        });
    }

    public void FetchUpdate()
    {
        Application.OpenURL("https://www.studio.example/videohop/getupdate.php");
    }

    /// <summary>
    /// A three-part numeric version compared field by field in the order Major, Minor, Patch.
    /// </summary>
    private class Version
    {
        private String version;

        /// <summary>
        /// Major part of the version number
        /// </summary>
        public Int32 Major { get; private set; }
        /// <summary>
        /// Minor part of the version number
        /// </summary>
        public Int32 Minor { get; private set; }
        /// <summary>
        /// Patch part of the version number (x.x.Patch)
        /// </summary>
        /// <remarks>also known as build</remarks>
        public Int32 Patch { get; private set; }


        /// <exception cref="FormatException">version format is not valid</exception>
        /// <param name="version">x.x.x format where x must be a number</param>
        public Version(String version)
        {
            this.version = version;

            String[] parts = version.Split('.');
            if (parts.Length != 3) throw new Exception("invalid number of tokens: " + parts.Length);
            try
            {
                Major = Int32.Parse(parts[0]);
                Minor = Int32.Parse(parts[1]);
                Patch = Int32.Parse(parts[2]);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                throw;
            }
        }


        /// <param name="otherVersion">the version to compare this version to</param>
        public Boolean IsNewerThan(Version otherVersion)
        {
            // Compared numerically, not as text, so 1.10.0 is newer than 1.9.0. Equal versions
            // return false.
            if (this.Major > otherVersion.Major) return true;
            if (this.Major == otherVersion.Major && this.Minor > otherVersion.Minor) return true;
            if (this.Major == otherVersion.Major && this.Minor == otherVersion.Minor && this.Patch > otherVersion.Patch) return true;

            return false;
        }

        /// <returns>x.x.x format</returns>
        public override String ToString()
        {
            return version;
        }
    }
}
