/*
 * Deactivates the objects carrying any of the listed tags.
 */
using UnityEngine;

public class SetAllInactiveWithTag : MonoBehaviour
{
    public string[] tags;
    public void SetInactive()
    {
        for (int i = 0; i < tags.Length; i++)
        {
            // Only active objects are found, so objects that are already inactive are left alone.
            var list = GameObject.FindGameObjectsWithTag(tags[i]);
            foreach(var obj in list)
                obj.SetActive(false);
        }
    }
}
