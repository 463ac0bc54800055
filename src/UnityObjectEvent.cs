/*
 * A serializable concrete UnityEvent whose listeners receive one object argument.
 */
using UnityEngine.Events;


[System.Serializable]
public class UnityObjectEvent : UnityEvent<object> { }
