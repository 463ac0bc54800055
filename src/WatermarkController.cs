/*
 * Shows a watermark image and jumps it to a random spot inside bounds every duration seconds of
 * real time. The public disabled flag hides the image each frame while set, and if it is set when
 * the component is enabled, the component turns itself off.
 */
using UnityEngine;
using UnityEngine.UI;

public class WatermarkController : MonoBehaviour {

    [SerializeField]
    private float duration = 3;
    [SerializeField]
    private Image image;
    [SerializeField]
    private RectTransform bounds;
    public bool disabled;

    private float timer;
    
    private void OnEnable() {
        if (disabled) {
            enabled = false;
            image.enabled = false;
            return;
        }
        timer = Time.realtimeSinceStartup;
        image.enabled = true;
    }

    private void Update() {
        // Every duration seconds of real time the image moves to a new random spot.
        if (Time.realtimeSinceStartup - timer > duration) {
            timer = Time.realtimeSinceStartup;
            RandomizePosition();
        }
        if (disabled) {
            image.enabled = false;
        }
        else {
            image.enabled = true;
        }
    }

    public void RandomizePosition() {
        Vector3[] bv = new Vector3[4];
        bounds.GetWorldCorners(bv);
        Vector3[] iv = new Vector3[4];
        image.rectTransform.GetWorldCorners(iv);
        float width = iv[2].x - iv[0].x;
        float height = iv[2].y - iv[0].y;
        // The range keeps the new position at least half the image's width and height from each
        // edge: with bounds from 0 to 1000 and width 200, x falls between 100 and 900.
        float x = Random.Range(bv[0].x + .5f * width, bv[2].x - .5f * width);
        float y = Random.Range(bv[0].y + .5f * height, bv[2].y - .5f * height);
        image.transform.position = new Vector3(x, y, image.transform.position.z);
    }

    private void OnDisable() {
        image.enabled = false;
    }

    public void ToggleEnabled() {
        enabled = !enabled;
    }

}
