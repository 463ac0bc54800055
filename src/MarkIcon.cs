using System;
using UnityEngine;

[Serializable]
public class MarkIcon
{
    public enum Position
    {
        Flat
    }

    public string name;
    public Sprite icon;
    public string labelFormat;

    public MarkType markType;
    public Position position;

    // Generated at runtime
    [HideInInspector]
    public GameObject gameObject;


    /// <summary>
    /// Shallow copy. The sprite and the generated gameObject are shared with the original.
    /// </summary>
    public MarkIcon Clone()
    {
        return (MarkIcon)this.MemberwiseClone();
    }
}
