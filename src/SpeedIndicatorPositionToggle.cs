/*
 * Each call to PositionSpeedIndicator starts a slide of the speed indicator text over duration
 * seconds, and pushed records which end was reached so the next run goes the other way.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SpeedIndicatorPositionToggle : MonoBehaviour {
	public float duration = 0.25f;
	[SerializeField]
	private Text speedIndicator;
	private bool pushed;

	public void PositionSpeedIndicator() {
		StartCoroutine(SpeedIndicatorPositionPushPull());
	}

	/// <summary>
	/// Slides x between -5 and -235 in world position, swapping direction on each run;
	/// PositionSpeedIndicator starts it.
	/// </summary>
	IEnumerator SpeedIndicatorPositionPushPull() {
		float timer = 0;
		if (!pushed) {
			// The Lerp factor is timer / duration; with duration 0.25 and timer 0.1, x = -5 +
			// (-230 × 0.4) = -97.
			while (timer < duration) {
				float x = Mathf.Lerp(-5, -235, timer / duration);
				Vector3 pos = speedIndicator.rectTransform.position;
				pos.x = x;
				speedIndicator.rectTransform.position = pos;
				timer += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
			pushed = true;
		} else {
			while (timer < duration) {
				float x = Mathf.Lerp(-235, -5, timer / duration);
				Vector3 pos = speedIndicator.rectTransform.position;
				pos.x = x;
				speedIndicator.rectTransform.position = pos;
				timer += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
			pushed = false;
		}
	}
}
