// Stand-in for Unity's Camera, Canvas, CanvasGroup, Animator, AudioSource and RectTransformUtility (engine: not rebuilt; state kept, nothing drawn or heard).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		// The camera tagged "MainCamera" (the host's scene makes one).
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

		public float nearClipPlane { get; set; } = 0.3f;

		// The UI is a screen-space overlay: world units are screen pixels.
		public Vector3 ScreenToWorldPoint(Vector3 position) => position;
	}

	public sealed class Canvas : Behaviour
	{
		public static void ForceUpdateCanvases() { }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}

	public sealed class Animator : Behaviour
	{
		// The parameters the code sets, by name; no animation is played.
		public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();

		public void SetBool(string name, bool value) => Parameters[name] = value;
		public bool GetBool(string name) => Parameters.TryGetValue(name, out object v) && v is bool b && b;
		public void SetFloat(string name, float value) => Parameters[name] = value;
		public void SetTrigger(string name) => Parameters[name] = true;
	}

	public sealed class AudioSource : Behaviour
	{
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public float pitch { get; set; } = 1f;
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public static class RectTransformUtility
	{
		// Without a renderer there is no pixel grid to snap to: the rect as it is.
		public static Rect PixelAdjustRect(RectTransform rectTransform, Canvas canvas) => rectTransform.rect;
	}
}
