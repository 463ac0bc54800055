using UnityEngine;

public class MarkIconContainer : MonoBehaviour
{
    [SerializeField] private MarkIcon[] markIcons;


    /// <summary>
    /// Gets the icon for a mark type and position
    /// </summary>
    public MarkIcon getMarkIcon(MarkType markType, MarkIcon.Position position = MarkIcon.Position.Flat)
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
