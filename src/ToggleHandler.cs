/*
 * Holds an on/off state and fires onToggleOn or onToggleOff to match it; on Android and iPhone
 * players, only isOn changes and no event fires.
 */
using UnityEngine;
using UnityEngine.Events;

public class ToggleHandler : MonoBehaviour {
	[SerializeField]
	public bool isOn;
	[SerializeField]
	private UnityEvent onToggleOn;
	[SerializeField]
	private UnityEvent onToggleOff;

	public void TogglePlayState() {
		SetPlayState(!isOn);
	}

	public void SetPlayState(bool newState) {
		isOn = newState;
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) {
			if (!isOn) {
				onToggleOff.Invoke();
			} else {
				onToggleOn.Invoke();
			}
		}
	}
}
