/*
 * Reads the application version at start, makes sure it begins with a v, logs it and writes it
 * into every assigned text element.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Get the version of the project from the build settings.
/// </summary>
public class VersionInfo : MonoBehaviour
{
    /// <summary>
    /// Gets the version and sets the text
    /// </summary>
    public string Version { get; private set; }
    private void Start()
    {
        Version = Application.version;
        // The prefix is added only when missing, so "1.2.0" becomes "v1.2.0" while "V1.2.0" stays
        // as it is.
        if (Version[0] != 'v' && Version[0] != 'V')
        {
            Version = "v" + Version;
        }

        Debug.Log("version: " + Version);

        if (texts != null)
        {
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].text = Version;
            }
        }
    }

    [SerializeField]
    private Text[] texts; // Texts that have the version.
}
