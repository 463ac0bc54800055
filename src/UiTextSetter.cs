/*
 * Writes a value into a Text, through an optional format string; the int and float overloads box
 * the value and share the object path.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiTextSetter : MonoBehaviour
{
    [SerializeField]
    Text text;
    [SerializeField]
    string format;

    private void Reset()
    {
        text = GetComponent<Text>();
    }
    public void SetText(object str)
    {
        if (text != null)
        {
            if (string.IsNullOrEmpty(format))
            {
                text.text = str.ToString();
            }
            else
            {
                // The value fills {0}: format "{0:0.0} s" with 2.34 gives "2.3 s".
                text.text = string.Format(format, str);
            }
        }
    }

    public void SetText(int value)
    {
        SetText((object)value);
    }

    public void SetText(float value)
    {
        SetText((object)value);
    }
}
