/*
 * At Awake, moves the RectTransform to anchoredPosOnAwake and then fires onAwake, so listeners see
 * the element already placed. Reset, run in the editor when the component is added or reset,
 * copies the current anchored position as that default.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(RectTransform))]
public class SetRtAnchoredPositionOnAwake : MonoBehaviour
{
    [SerializeField]
    public Vector2 anchoredPosOnAwake;

    public UnityEvent onAwake;

    private void Reset()
    {
        RectTransform rt = GetComponent<RectTransform>();
        if (rt)
        {
            anchoredPosOnAwake = rt.anchoredPosition;
        }
    }

    private void Awake()
    {
        RectTransform rt = GetComponent<RectTransform>();
        if (rt)
        {       
            rt.anchoredPosition = anchoredPosOnAwake;
        }
        else
        {
            Debug.LogWarning("Could not find required RectTransform", gameObject);
        }
        
        if(onAwake != null)
        {
            onAwake.Invoke();
        }
    }
         
}
