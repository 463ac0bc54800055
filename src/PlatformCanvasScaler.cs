/*
 * At start, sets the main canvas scaler to constant pixel size with a scale factor of 1 and 100
 * pixels per unit, replacing whatever the inspector held.
 */
using UnityEngine;
using UnityEngine.UI;


public class PlatformCanvasScaler : MonoBehaviour
{
    [SerializeField]
    private Canvas mainCanvas;

    private CanvasScaler canvasScaler;

    private void Start()
    {
        canvasScaler = mainCanvas.GetComponent<CanvasScaler>();

        canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ConstantPixelSize;
        canvasScaler.scaleFactor = 1;
        canvasScaler.referencePixelsPerUnit = 100;
    }
}
