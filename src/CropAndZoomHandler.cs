/*
 * Lets the user move and resize a crop border inside a video mask by dragging, and sets a resize
 * cursor while the pointer is over its handles. The EventSystem callbacks only forward each
 * PointerEventData to serialized UnityEvents, and the public handlers take that argument so they
 * can serve as listeners. A move or resize saves the border offsets, applies the pointer delta
 * since previousPointerPosition, then calls UpdateCropArea, which lays out grid lines and handle
 * icons and restores the saved offsets when the result breaks its limits.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;


public class CropAndZoomHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {

    [SerializeField]
    private GameObject cropAreaBorder;
    [SerializeField]
    private Texture2D[] pointerTextures;
    [SerializeField]
    private GameObject videoPanelMask;

    /// <summary>
    /// Pointer position of the last drag sample, seeded by OnBeginDrag; if either coordinate is 0,
    /// SizeCropArea skips its resize step.
    /// </summary>
    private Vector2 previousPointerPosition = new Vector2(0, 0);
    private Vector2 previousOffsetMax = new Vector2(0, 0);
    private Vector2 previousOffsetMin = new Vector2(0, 0);
    /// <summary>
    /// The handle under the pointer when the drag began; SizeCropArea picks which edges to move
    /// from its name.
    /// </summary>
    private GameObject draggingObject;

    /// <summary>
    /// Both offsets shift by the same delta, so the border moves without changing size: a delta of
    /// (5, -3) moves it 5 right and 3 down.
    /// </summary>
    public void PositionCropArea(PointerEventData eventData) {
        RectTransform borderRect = cropAreaBorder.GetComponent<RectTransform>();
        previousOffsetMax = borderRect.offsetMax;
        previousOffsetMin = borderRect.offsetMin;

        float xDelta = eventData.position.x - previousPointerPosition.x;
        float yDelta = eventData.position.y - previousPointerPosition.y;
        borderRect.offsetMax = new Vector2(borderRect.offsetMax.x + xDelta, borderRect.offsetMax.y + yDelta);
        borderRect.offsetMin = new Vector2(borderRect.offsetMin.x + xDelta, borderRect.offsetMin.y + yDelta);
        previousPointerPosition = eventData.position;

        UpdateCropArea();
    }

    //SIZE CROP AREA
    public void SizeCropArea(PointerEventData evd) {
        //Get the border object
        RectTransform borderRect = cropAreaBorder.GetComponent<RectTransform>();

        if (previousPointerPosition.x != 0 && previousPointerPosition.y != 0) {
            float xDelta = evd.position.x - previousPointerPosition.x;
            float yDelta = evd.position.y - previousPointerPosition.y;
            previousOffsetMax = borderRect.offsetMax;
            previousOffsetMin = borderRect.offsetMin;

            string cornerName = draggingObject.name;
            // Each handle changes only the edges it owns, with offsetMax holding the right and top
            // edges and offsetMin the left and bottom. For "NW Corner" a delta of (10, -5) moves
            // the left edge 10 right and the top edge 5 down. Unlisted names change nothing.
            switch (cornerName) {
                case "NW Corner":
                    borderRect.offsetMax = new Vector2(borderRect.offsetMax.x, borderRect.offsetMax.y + yDelta);
                    borderRect.offsetMin = new Vector2(borderRect.offsetMin.x + xDelta, borderRect.offsetMin.y);
                    break;
                case "SE Corner":
                    borderRect.offsetMax = new Vector2(borderRect.offsetMax.x + xDelta, borderRect.offsetMax.y);
                    borderRect.offsetMin = new Vector2(borderRect.offsetMin.x, borderRect.offsetMin.y + yDelta);
                    break;
                case "NE Corner":
                    borderRect.offsetMax = new Vector2(borderRect.offsetMax.x + xDelta, borderRect.offsetMax.y + yDelta);
                    break;
                case "SW Corner":
                    borderRect.offsetMin = new Vector2(borderRect.offsetMin.x + xDelta, borderRect.offsetMin.y + yDelta);
                    break;
                case "North Side":
                    borderRect.offsetMax = new Vector2(borderRect.offsetMax.x, borderRect.offsetMax.y + yDelta);
                    break;
                case "South Side":
                    borderRect.offsetMin = new Vector2(borderRect.offsetMin.x, borderRect.offsetMin.y + yDelta);
                    break;
                case "West Side":
                    borderRect.offsetMin = new Vector2(borderRect.offsetMin.x + xDelta, borderRect.offsetMin.y);
                    break;
                case "East Side":
                    borderRect.offsetMax = new Vector2(borderRect.offsetMax.x + xDelta, borderRect.offsetMax.y);
                    break;
            }

            UpdateCropArea();
        }
        previousPointerPosition = evd.position;
        
    }

    public void UpdateCropArea() {
        RectTransform borderRect = cropAreaBorder.GetComponent<RectTransform>();

        // The crop width is the mask width minus both insets: with a mask 1000 wide, offsetMax.x
        // -100 and offsetMin.x 50, cropX = 1000 - (100 + 50) = 850. cropY follows the same rule
        // vertically.
        float cropX = videoPanelMask.GetComponent<RectTransform>().sizeDelta.x - (-borderRect.offsetMax.x + borderRect.offsetMin.x);
        float cropY = videoPanelMask.GetComponent<RectTransform>().sizeDelta.y - (-borderRect.offsetMax.y + borderRect.offsetMin.y);

        // Each grid line position is its own fixed factor times the crop size, set as a local
        // position inside the border.
        float topVert = 0.17218f * cropY;
        float bottomVert = -0.18105f * cropY;
        float leftHorz = -0.16297f * cropX;
        float rightHorz = 0.18051f * cropX;

        //Position the Grid Lines
        cropAreaBorder.transform.Find("Top Horizontal Grid Line").transform.localPosition = new Vector3(0f, topVert, 0f);
        cropAreaBorder.transform.Find("Bottom Horizontal Grid Line").transform.localPosition = new Vector3(0f, bottomVert, 0f);
        cropAreaBorder.transform.Find("Left Vertical Grid Line").transform.localPosition = new Vector3(leftHorz, 0f, 0f);
        cropAreaBorder.transform.Find("Right Vertical Grid Line").transform.localPosition = new Vector3(rightHorz, 0f, 0f);

        //Controls when to display the drag image indicators
        cropAreaBorder.transform.Find("NE Corner").transform.GetChild(0).gameObject.SetActive((cropX > 320 && cropY > 320));
        cropAreaBorder.transform.Find("NW Corner").transform.GetChild(0).gameObject.SetActive((cropX > 320 && cropY > 320));
        cropAreaBorder.transform.Find("SW Corner").transform.GetChild(0).gameObject.SetActive((cropX > 320 && cropY > 320));
        cropAreaBorder.transform.Find("SE Corner").transform.GetChild(0).gameObject.SetActive((cropX > 320 && cropY > 320));
        cropAreaBorder.transform.Find("North Side").transform.GetChild(0).gameObject.SetActive((cropX > 110));
        cropAreaBorder.transform.Find("South Side").transform.GetChild(0).gameObject.SetActive((cropX > 110));
        cropAreaBorder.transform.Find("West Side").transform.GetChild(0).gameObject.SetActive((cropY > 110));
        cropAreaBorder.transform.Find("East Side").transform.GetChild(0).gameObject.SetActive((cropY > 110));

        // A width or height under 35, or any edge pushed past the border's anchored area
        // (offsetMax above 0 or offsetMin below 0), restores the offsets the caller saved just
        // before its change.
        if (cropX < 35 || cropY < 35 || borderRect.offsetMax.x > 0 || borderRect.offsetMax.y > 0 || borderRect.offsetMin.x < 0 || borderRect.offsetMin.y < 0) {
            borderRect.offsetMax = previousOffsetMax;
            borderRect.offsetMin = previousOffsetMin;
        }

    }

    /// <summary>
    /// The cursor is only updated while no drag is in progress, so the cursor chosen on hover stays
    /// during a drag.
    /// </summary>
    public void SetPointerType(PointerEventData eventData) {
        if (!eventData.dragging) {
            int cropPointer = GetPointerType(eventData);
            //If not equal to 'None', set the icon on the mouse cursor according to the enum value.
            if (cropPointer != 5) {
                Cursor.SetCursor(pointerTextures[cropPointer], new Vector2(16, 16), CursorMode.Auto);
            }
            else {
                ResetPointer();
            }
        }
    }

    //Used to reset the pointer icon to the default when leaving the target area.
    public void ResetPointer() {
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    /// <summary>
    /// Maps the hovered object's name to an index into pointerTextures: 0 for the crop area, 1 to 4
    /// for the handle pairs, and 5 when nothing or an unlisted object is hit, so pointerTextures
    /// needs at least five entries.
    /// </summary>
    private int GetPointerType(PointerEventData eventData) {
        GameObject hovered = eventData.pointerCurrentRaycast.gameObject;
        if (hovered) {
            switch (hovered.name) {
                case "Zoom Mark Crop Area":
                    return 0;
                case "NW Corner":
                case "SE Corner":
                    return 1;
                case "NE Corner":
                case "SW Corner":
                    return 2;
                case "North Side":
                case "South Side":
                    return 3;
                case "West Side":
                case "East Side":
                    return 4;
            }
        }
        return 5;
    }

    [System.Serializable]
    public class UnityPointerEvent : UnityEvent<PointerEventData> { }

    public UnityPointerEvent onBeginDrag;
    public UnityPointerEvent onDrag;
    public UnityPointerEvent onEndDrag;
    public UnityPointerEvent onPointerEnter;
    public UnityPointerEvent onPointerExit;

    /// <summary>
    /// The UnityEvent fires before the start position and handle are stored, so its listeners still
    /// see the previous drag's values.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData) {
        onBeginDrag.Invoke(eventData);
        previousPointerPosition = eventData.position;
        draggingObject = eventData.pointerCurrentRaycast.gameObject;
    }

    public void OnDrag(PointerEventData eventData) {
        onDrag.Invoke(eventData);
    }

    public void OnEndDrag(PointerEventData eventData) {
        onEndDrag.Invoke(eventData);
    }

    public void OnPointerEnter(PointerEventData eventData) {
        onPointerEnter.Invoke(eventData);
    }

    public void OnPointerExit(PointerEventData eventData) {
        onPointerExit.Invoke(eventData);
    }
}
