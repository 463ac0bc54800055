// Stand-in for Unity's immediate-mode GUI (GUI.Label and GUIStyle; engine: not rebuilt; nothing is drawn, the last label is kept).
namespace UnityEngine
{
	public static class GUI
	{
		// What the last GUI.Label call showed, for diagnostics.
		public static string LastLabel { get; private set; }

		public static void Label(Rect position, string text, GUIStyle style) => LastLabel = text;
	}

	public class GUIStyle
	{
		public int fontSize { get; set; }
	}
}
