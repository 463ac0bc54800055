/*
 * Colors the image with the colors entry at index option; an index outside the array throws.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetUiColor : MonoBehaviour {
    [SerializeField]
    private Image image;
    [SerializeField]
    private Color[] colors = { Color.white };

    public void SetColor(int option) {
        image.color = colors[option];
    }
}
