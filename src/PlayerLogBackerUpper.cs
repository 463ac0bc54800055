/*
 * Keeps copies of the player log in the persistent data folder. On quit, the log in the data
 * folder is copied to output.log. On the next start that copy is also copied to output.old,
 * overwriting any earlier one, so the log of the run before the last survives the following quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

public class PlayerLogBackerUpper : MonoBehaviour
{

    // Start is called before the first frame update
    private void Start()
    {
        string outputLog = Path.Combine(Application.persistentDataPath, "output.log");
        string outputOld = Path.Combine(Application.persistentDataPath, "output.old");
        if (File.Exists(outputLog))
        {
            File.Copy(outputLog, outputOld, true);
        }
    }

    private void OnApplicationQuit()
    {
        string outputLog = Path.Combine(Application.dataPath, "output_log.txt");
        string outputCopy = Path.Combine(Application.persistentDataPath, "output.log");
        if (File.Exists(outputLog))
        {
            File.Copy(outputLog, outputCopy, true);
        }
    }
}
