// Stand-in for the Unity engine: the immediate-mode GUI and Gizmos. Nothing is drawn; buttons are
// never pressed and text fields keep their text.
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
		public static void Label(Rect position, string text) { }
	}

	public static class GUILayout
	{
		public static void Label(string text) { }
		public static void Label(string text, GUIStyle style) { }
		public static bool Button(string text) { return false; }
		public static string TextField(string text) { return text; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
