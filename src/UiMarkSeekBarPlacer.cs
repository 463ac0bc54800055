using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class UiMarkSeekBarPlacer : MonoBehaviour
{
    //Assign the parent video seekbar's area to this field in the inspector
    [SerializeField] RectTransform sliderArea;
    //This field has to be a child of the mark seekbar's area so that
    //it can move within the bounds of the actual slider. 
    //It is inactive by default, and copies of it are instantiated to place markers
    [SerializeField] RectTransform markIconTemplate;
    [SerializeField] MarkIconContainer icons;

    List<MarkIcon> markIcons = new List<MarkIcon>();
    RectTransform parent;
    private void Awake()
    {
        markIconTemplate.gameObject.SetActive(false);
    }

    //Returns the instantiated icon transform
    public RectTransform PlaceMarkerIcon(MarkType type, float screenMarkTime, object refObj = null, MarkIcon.SideType size = MarkIcon.SideType.Flat)
    {
        MarkIcon markIcon = icons.GetIcon(type, size);
        if (markIcon == null)
        {
            // Every MarkType in use needs an icon in the container for the requested size.
            throw new NotImplementedException(type.ToString());
        }

        if(parent == null)
        {
            // Cached on first use, and the template's parent bounds where icons can be placed.
            parent = markIconTemplate.transform.parent.GetComponent<RectTransform>();
        }
        // worldPositionStays is true, so the copy starts at the template's world position and
        // keeps its y.
        RectTransform newMarkIcon = Instantiate(markIconTemplate, parent, true);
        Vector3 posFromScreenMarkTime = newMarkIcon.position;
        posFromScreenMarkTime.y = markIconTemplate.position.y;

        //Calculate actual width of the video seekbar's slider component
        Vector3[] sliderAreaCorners = new Vector3[4];
        sliderArea.GetWorldCorners(sliderAreaCorners);
        // Corners 0 and 2 are bottom left and top right, so their x difference is the slider's
        // world width.
        float calculatedWidth = Mathf.Abs(sliderAreaCorners[0].x - sliderAreaCorners[2].x);

        //Apply the mark time from the video seekbar to get the normalized mark location
        if (float.IsNaN(screenMarkTime) || float.IsInfinity(screenMarkTime))
        {
            // An invalid time puts the mark at the left edge of the bar.
            screenMarkTime = 0;
        }
        // screenMarkTime is a 0 to 1 fraction of the bar, so with left x 100, width 400 and 0.25
        // the mark goes at x 200.
        posFromScreenMarkTime.x = sliderAreaCorners[0].x + (calculatedWidth * screenMarkTime);

        //calculate the width of the mark icon
        Vector3[] markIconCorners = new Vector3[4];
        newMarkIcon.GetWorldCorners(markIconCorners);
        float calculatedMarkIconWidth = Mathf.Abs(markIconCorners[0].x - markIconCorners[2].x);
        switch (markIcon.offset)
        {
            case MarkIcon.OffsetType.left:

                // Moves the icon half its width left, so its edge lines up with the mark time.
                // Child 1 is then set to x 20.
                posFromScreenMarkTime.x -= 0.5f * calculatedMarkIconWidth;
                newMarkIcon.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition3D = new Vector3(
                    20, newMarkIcon.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition3D.y,
                    newMarkIcon.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition3D.z
                    );
                break;
            case MarkIcon.OffsetType.right:

                // The mirror of the left case, with child 1 set to x -20. The icon template must
                // have at least two children.
                posFromScreenMarkTime.x += 0.5f * calculatedMarkIconWidth;
                newMarkIcon.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition3D = new Vector3(
                    -20, newMarkIcon.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition3D.y,
                    newMarkIcon.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition3D.z
                    );

                break;
            case MarkIcon.OffsetType.center:
                break;
        }

        newMarkIcon.position = posFromScreenMarkTime;

        newMarkIcon.gameObject.SetActive(true);
        newMarkIcon.GetComponent<Image>().sprite = markIcon.icon;

        var tempWrapper = markIcon.Clone();
        tempWrapper.gameObject = newMarkIcon.gameObject;
        // Each icon stores a wrapper with its GameObject, which lets GetIcon and
        // RemoveMarkerIcon find it.
        markIcons.Add(tempWrapper);

        if (!string.IsNullOrEmpty(markIcon.labelFormat) && refObj != null)
        {
            SetMarkLabel(tempWrapper.gameObject, refObj);
        }

        return newMarkIcon;
    }

    public MarkIcon GetIcon(GameObject obj)
    {
        for (int i = 0; i < markIcons.Count; i++)
        {
            if(markIcons[i].gameObject == obj)
            {
                return markIcons[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The icon's label (its second child) shows obj through the icon's labelFormat, e.g. "{0}x".
    /// </summary>
    public void SetMarkLabel(GameObject go, object obj)
    {
        go.transform.GetChild(1).GetComponent<Text>().text = string.Format(GetIcon(go).labelFormat, obj);
    }

    public void ClearIcons()
    {
        for (int i = markIcons.Count - 1; i >= 0; i--)
        {
            Destroy(markIcons[i].gameObject);
        }
        markIcons.Clear();
    }

    public void RemoveMarkerIcon(GameObject thisGo)
    {
        MarkIcon mark = GetIcon(thisGo);
        // If thisGo is not a placed icon, GetIcon returns null and this line throws.
        Destroy(mark.gameObject);
        markIcons.Remove(mark);
    }

}
