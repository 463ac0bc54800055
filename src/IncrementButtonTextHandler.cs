/*
 * Relabels the step buttons each frame: holding either Shift shows ±0.1, otherwise ±1. While Shift
 * is held and inputFieldIsInUse is true, the labels are left as they were.
 */
using UnityEngine;
using UnityEngine.UI;

public class IncrementButtonTextHandler : MonoBehaviour
{

    [SerializeField] private Text incrementForwardText;
    [SerializeField] private Text incrementBackwardText;

    public bool inputFieldIsInUse;


    void Update()
    {
        // Change text according to shift keys
        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            if (!inputFieldIsInUse)
            {
                this.incrementForwardText.text = "+0.1";
                this.incrementBackwardText.text = "-0.1";

            }
        }
        else
        {
            this.incrementForwardText.text = "+1";
            this.incrementBackwardText.text = "-1";
        }
    }
}
