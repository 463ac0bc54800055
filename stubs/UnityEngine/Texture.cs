// Stand-in for Unity's Texture, Texture2D, Sprite, WebCamTexture and WebCamDevice (engine: not rebuilt; blank pixel buffers, no picture).
using System;
using System.Linq;

namespace UnityEngine
{
	public enum FilterMode { Bilinear = 1 }

	public enum TextureWrapMode { Clamp = 1 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Color[] GetPixels() => (Color[])pixels.Clone();
	}

	public sealed class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
			new Sprite { name = texture != null ? texture.name : "" };
	}

	public struct WebCamDevice
	{
		public string name { get; internal set; }
	}

	public sealed class WebCamTexture : Texture
	{
		// UNITY_WEBCAMS lists the cameras of this machine by name, comma-separated.
		public static WebCamDevice[] devices => (Environment.GetEnvironmentVariable("UNITY_WEBCAMS") ?? "")
			.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
			.Select(n => new WebCamDevice { name = n }).ToArray();

		public string deviceName { get; set; } = "";
		public bool isPlaying { get; private set; }

		// Before it plays a camera texture is a 16x16 placeholder; then it has the camera's default size.
		public override int width { get => isPlaying ? 640 : 16; set { } }
		public override int height { get => isPlaying ? 480 : 16; set { } }

		public void Play()
		{
			if (deviceName == "" && devices.Length > 0) deviceName = devices[0].name;
			if (devices.Any(d => d.name == deviceName)) isPlaying = true;
			else Debug.LogError("Cannot find webcam device " + deviceName + ".");
		}

		public void Stop() => isPlaying = false;
	}
}
