/*
 * Serializable icon data for one mark type and placement, plus a runtime GameObject hidden from
 * the Inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class MarkIcon
{
    public enum SideType
    {
        Flat,
        Start,
        Center,
        Right
    }

    public enum OffsetType
    {
        left,
        center,
        right
    }

    public string name;
    public Sprite icon;
    public string labelFormat;

    public MarkType markType;
    public SideType position;
    public OffsetType offset;

    // Generated at runtime
    [HideInInspector]
    public GameObject gameObject;


    /// <summary>
    /// Shallow copy: the clone shares the sprite and gameObject references with the original.
    /// </summary>
    public MarkIcon Clone()
    {
        return (MarkIcon)this.MemberwiseClone();
    }
}
