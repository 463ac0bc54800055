/*
 * Replaces every open scene with "Windows Scene" whenever this component is enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    void OnEnable() {
        SceneManager.LoadScene("Windows Scene", LoadSceneMode.Single);
    }
}
