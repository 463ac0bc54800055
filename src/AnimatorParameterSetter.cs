/*
 * Forwards parameter writes to the serialized Animator. The one-argument overloads use the name
 * stored by SetKey, so SetKey must be called first; while that name is null or empty they log an
 * error and change nothing.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorParameterSetter : MonoBehaviour {

    [SerializeField]
    private Animator animator;

    private string key;

    /// <summary>
    /// Runs when the component is added or reset in the editor, picking up the Animator that
    /// RequireComponent keeps on the same object.
    /// </summary>
    private void Reset() {
        animator = GetComponent<Animator>();
    }

    public void SetKey(string s) {
        key = s;
    }

    public void SetTrigger(string key) {
        animator.SetTrigger(key);
    }

    public void SetBool(string key, bool value) {
        animator.SetBool(key, value);
    }

    public void SetBool(bool value) {
        if (!IsKeySet())
            return;

        SetBool(key, value);
    }

    public void SetFloat(string key, float value) {
        animator.SetFloat(key, value);
    }

    public void SetFloat(float value) {
        if (!IsKeySet())
            return;

        SetFloat(key, value);
    }

    public void SetIntAsFloat(string key, int value) {
        animator.SetFloat(key, value);
    }

    public void SetIntAsFloat(int value) {
        if (!IsKeySet())
            return;

        SetIntAsFloat(key, value);
    }

    private bool IsKeySet() {
        if (string.IsNullOrEmpty(key)) {
            Debug.LogError("key must be set before calling this method");
            return false;
        }
        return true;
    }
}
