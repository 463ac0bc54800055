/*
 * Spins the loading icon by adding 4 degrees to its Z rotation each frame, so the spin speed
 * follows the frame rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingIconAnimator : MonoBehaviour
{
    [SerializeField]
    private Image loadingIcon;

    // Update is called once per frame
    void Update()
    {
        loadingIcon.transform.eulerAngles = new Vector3(loadingIcon.transform.eulerAngles.x, loadingIcon.transform.eulerAngles.y, loadingIcon.transform.eulerAngles.z + 4);
    }
}
