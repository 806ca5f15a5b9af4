// Stand-in for the Unity engine: the immediate-mode GUI and Gizmos. Nothing is drawn: the labels,
// buttons and text fields of the last OnGUI pass are kept as text (Shown), and a button is pressed
// when the host's console names its text (Player.PressGUI) for the next pass. Text fields keep their
// text.
namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public static class GUI
	{
		public static readonly System.Collections.Generic.List<string> Shown = new System.Collections.Generic.List<string>();
		internal static string s_Pressed;

		public static void Label(Rect position, string text) { Shown.Add(text); }

		internal static bool Button(string text)
		{
			Shown.Add("[" + text + "]");
			if (s_Pressed != text) return false;
			s_Pressed = null;
			return true;
		}
	}

	public static class GUILayout
	{
		public static void Label(string text) { GUI.Shown.Add(text); }
		public static void Label(string text, GUIStyle style) { GUI.Shown.Add(text); }
		public static bool Button(string text) { return GUI.Button(text); }
		public static string TextField(string text) { GUI.Shown.Add(text); return text; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
