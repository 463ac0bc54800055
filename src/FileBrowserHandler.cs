/*
 * Opens a native file or save dialog whenever the component is enabled and reports the chosen path
 * through a string event. Awake restores the last-used directory from PlayerPrefs, keyed by the
 * GameObject name, and disables the component, so the dialog opens only on a later enable.
 * OnEnable picks a start directory and shows the dialog, and its callback stores the result in
 * path. Update, which runs only while the component is enabled, then fires the event, saves the
 * directory and disables the component again. The mobile helpers build start folders from the
 * external storage path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class FileBrowserHandler : MonoBehaviour
{
    [SerializeField]
    StringEvent onFileSelected;
    [SerializeField]
    UnityEvent onEnabled;
    public UnityEvent onDisabled;

    public StringEvent OnFileSelected { get { return onFileSelected; } }

    [SerializeField]
    string[] validExtensions;

    [SerializeField]
    string windowLabel = "Load Video";
    [SerializeField]
    string filterLabel = "Video Files";

    /// <summary>
    /// Set by the dialog callback and consumed by Update. A non-empty value is what makes Update
    /// fire the event, and Update clears it after use.
    /// </summary>
    string path;

    [SerializeField]
    bool debugOn;

    enum BrowserType { File, Folder }
    [SerializeField]
    BrowserType browserType;

    /// <summary>
    /// Static, so every handler instance shares this one value, though each reads and writes its
    /// own PlayerPrefs key; whichever instance's Awake runs last sets the shared value.
    /// </summary>
    static string lastDirectory = "";

    void Awake()
    {
        lastDirectory = PlayerPrefs.GetString("lastDirectory" + gameObject.name, "");
        enabled = false;
    }

    void OnEnable()
    {
        // Falls back when nothing was saved or the saved folder is gone. On desktop the parent of
        // the Personal folder is taken as the user folder, and its Videos subfolder is tried
        // first. For example, if Personal is a Documents folder under the home folder, the home
        // folder's Videos is used, or the home folder itself when Videos is missing.
        if (string.IsNullOrEmpty(lastDirectory) || !Directory.Exists(lastDirectory))
        {
            if (!Application.isMobilePlatform)
            {
                string userDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                userDirectory = Directory.GetParent(userDirectory).FullName;
                Debug.LogFormat("userDirectory: '{0}'", userDirectory);
                string videoDirectory = Path.Combine(userDirectory, "Videos");
                Debug.LogFormat("videoDirectory: '{0}'", videoDirectory);

                if (Directory.Exists(videoDirectory))
                {
                    lastDirectory = videoDirectory;
                }
                else
                {
                    Debug.LogError("Video directory not found.");
                    lastDirectory = userDirectory;
                }
            }
            else
            {
                lastDirectory = GetMobileDefaultDirectory();
            }
        }

        // The directory is saved only when it exists, so a fallback that is missing on disk is not
        // written back to PlayerPrefs.
        if (!string.IsNullOrEmpty(lastDirectory) && Directory.Exists(lastDirectory))
        {
            PlayerPrefs.SetString("lastDirectory" + gameObject.name, lastDirectory);
        }

        FileDialog browser = new FileBrowserSave();

        if (browser == null)
        {
            Debug.LogError("FileBrowserHandler - unsupported platform: " + Application.platform);
        }

        if (onEnabled != null)
        {
            onEnabled.Invoke();
        }

        // File opens an existing file; Folder asks for a path to save to.
        switch (browserType)
        {
            case BrowserType.File:

                // Only the first selected path is kept, since multiselect is passed as false. A
                // null or empty result means the dialog was cancelled, so the component is
                // disabled and the next enable reopens the dialog.
                browser.ShowLoad(windowLabel, lastDirectory, filterLabel, validExtensions, false, (string[] paths) =>
                {
                    if (paths != null && paths.Length > 0)
                    {
                        path = paths[0];
                    }
                    else
                    {
                        enabled = false;
                        path = null;
                    }
                });
                break;
            case BrowserType.Folder:

                // The lambda parameter shadows the field, hence this.path. An empty result counts
                // as a cancel and disables the component.
                browser.ShowSave(windowLabel, lastDirectory, filterLabel, validExtensions, (string path) =>
                {
                    this.path = path;
                    if (string.IsNullOrEmpty(this.path))
                    {
                        enabled = false;
                    }
                });
                break;
        }
    }

    void OnDisable()
    {
        if (onDisabled != null)
        {
            onDisabled.Invoke();
        }
    }

    /// <summary>
    /// The existence check for File mode only logs an error; the event still fires with the path.
    /// </summary>
    void Update()
    {
        if (!string.IsNullOrEmpty(path))
        {
            if (browserType == BrowserType.File)
            {
                if (!File.Exists(path))
                {
                    Debug.LogErrorFormat("File: '{0}' does not exist!", path);
                }
            }
            // lastDirectory and its saved copy change only when an event is assigned. For example,
            // picking /videos/clip.mp4 stores /videos.
            if (onFileSelected != null)
            {
                onFileSelected.Invoke(path);
                lastDirectory = Path.GetDirectoryName(path);
                PlayerPrefs.SetString("lastDirectory" + gameObject.name, lastDirectory);
            }
            // Disabling here also runs OnDisable and its event. Clearing path afterwards keeps the
            // same selection from firing again when the component is next enabled.
            enabled = false;
            if (debugOn)
            {
                Debug.LogFormat("File selected: '{0}'", path);
            }
            path = null;
        }
    }

    /// <summary>
    /// Works like the ShowLoad callback, except that an empty result returns early and leaves both
    /// path and enabled unchanged.
    /// </summary>
    void OnPathsSelected(string[] paths)
    {
        if (paths.Length == 0)
        {
            return;
        }

        path = paths[0];
    }

    /// <summary>
    /// On Android, gets the current activity from the player class and asks a Java storage class
    /// for the external storage path, returning it if that folder exists. On any other platform, or
    /// when the folder is missing, the result is "/".
    /// </summary>
    public static string GetMobileMediaDirectory()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    using (AndroidJavaClass jo = new AndroidJavaClass("com.naplandgames.Storage"))
                    {
                        string mediaDirectory = jo.CallStatic<string>("GetExternalStoragePath", currentActivity);
                        Debug.Log("ExternalStoragePath: " + mediaDirectory);
                        if (Directory.Exists(mediaDirectory))
                        {
                            return mediaDirectory;
                        }
                    }
                }
            }
        }
        return "/";
    }

    /// <summary>
    /// Prefers a Movies folder under the media directory, then the media directory itself, then
    /// "/". For example, when the media path is "/" and "/Movies" does not exist, "/" is returned.
    /// </summary>
    public static string GetMobileDefaultDirectory()
    {
        string mediaDir = GetMobileMediaDirectory();
        string moviesDir = Path.Combine(mediaDir, "Movies");

        if (!Directory.Exists(moviesDir))
        {
            if (Directory.Exists(mediaDir))
            {
                moviesDir = mediaDir;
            }
            else
            {
                moviesDir = "/";
            }
        }
        return moviesDir;
    }

    /// <summary>
    /// Builds label and path pairs for quick-access entries. The first entry is always added:
    /// "External" when a media path was found, or "Internal" with "/" otherwise. /sdcard is the
    /// base for Movies, DCIM, Download and Pictures, and the media path replaces it when /sdcard is
    /// missing. Each folder, like the extSdCard root, is added only if it exists.
    /// </summary>
    public List<string[]> GetMobileDataDirectories()
    {
        List<string[]> directories = new List<string[]>();
        string mediaDir = GetMobileMediaDirectory();
        if (mediaDir != "/") directories.Add(new string[] { "External", mediaDir });
        else directories.Add(new string[] { "Internal", mediaDir });
        string sdcard = "/sdcard";
        if (!Directory.Exists(sdcard) && Directory.Exists(mediaDir))
        {
            sdcard = mediaDir;
        }

        if (Directory.Exists(sdcard))
        {
            string moviesDir = Path.Combine(sdcard, "Movies");
            if (Directory.Exists(moviesDir))
            {
                directories.Add(new string[] { "Movies", moviesDir });
            }
            string dcimDir = Path.Combine(sdcard, "DCIM");
            if (Directory.Exists(dcimDir))
            {
                directories.Add(new string[] { "Camera", dcimDir });
            }
            string downloadDir = Path.Combine(sdcard, "Download");
            if (Directory.Exists(downloadDir))
            {
                directories.Add(new string[] { "Download", downloadDir });
            }
            string picturesDir = Path.Combine(sdcard, "Pictures");
            if (Directory.Exists(picturesDir))
            {
                directories.Add(new string[] { "Pictures", picturesDir });
            }
        }

        string extSDCard = "/storage/extSdCard";

        if (Directory.Exists(extSDCard))
        {
            directories.Add(new string[] { "ExtSDCard", extSDCard });
        }

        return directories;
    }

    #region Inspector Hookups
    /// <summary>
    /// Copies a chosen path into the input field, for wiring from an inspector event such as
    /// onFileSelected.
    /// </summary>
    public void SetLocalVideoFilePath(string n)
    {
        localAddressInput.text = n;
    }
    #endregion Inspector Hookups

    [SerializeField] private InputField localAddressInput;

    /// <summary>
    /// A serializable subclass, so that an event with a string argument can appear in the
    /// inspector.
    /// </summary>
    [Serializable]
    public class StringEvent : UnityEvent<string>
    {
    }
}
