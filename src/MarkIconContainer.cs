using UnityEngine;

public class MarkIconContainer : MonoBehaviour
{
    [SerializeField] private MarkIcon[] markIcons;


    /// <summary>
    /// Gets the icon for a mark type and position
    /// </summary>
    public MarkIcon GetIcon(MarkType markType, MarkIcon.SideType position = MarkIcon.SideType.Flat)
    {
        for (int i = 0; i < this.markIcons.Length; i++)
        {
            if (this.markIcons[i].markType == markType && this.markIcons[i].position == position)
            {
                return markIcons[i];
            }
        }

        return null;
    }
}
