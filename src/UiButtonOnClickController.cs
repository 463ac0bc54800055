/*
 * Fires the button's onClick listeners from code; Reset fills button with the Button on the same
 * object, which RequireComponent guarantees.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UiButtonOnClickController : MonoBehaviour {
    [SerializeField]
    private Button button;


    private void Reset()
    {
        button = GetComponent<Button>();
    }

    public void InvokeButtonOnclick()
    {
        button.onClick.Invoke();
    }
}
