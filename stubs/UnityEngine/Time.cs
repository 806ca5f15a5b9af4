// Stand-in for the Unity engine: the frame clock (fixed step per frame, or the real time since the last
// frame where the host sets Player.WallClock), the screen,
// input (no touches, no keys); physics is in Physics.cs.
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time, s_RealTime, s_LevelLoadTime, s_DeltaTime = Player.Step;
		internal static int s_FrameCount;
		public static float timeScale { get; set; } = 1f;
		public static float time { get { return (float)s_Time; } }
		public static float fixedTime { get { return (float)s_Time; } }
		public static float deltaTime { get { return (float)s_DeltaTime * timeScale; } }
		public static float realtimeSinceStartup { get { return (float)s_RealTime; } }
		public static float timeSinceLevelLoad { get { return (float)(s_Time - s_LevelLoadTime); } }
		public static int frameCount { get { return s_FrameCount; } }
	}

	public static class Screen
	{
		public static int width { get; set; } = 960;
		public static int height { get; set; } = 640;
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Menu = 319
	}

	public static class Input
	{
		public static bool multiTouchEnabled { get; set; } = true;
		// The fingers that the host's console holds down (Player.Touch, Player.ReleaseTouches): each is
		// Began in the frame after it lands, then Stationary until released.
		internal static readonly System.Collections.Generic.List<Touch> s_Touches = new System.Collections.Generic.List<Touch>();
		public static int touchCount { get { return s_Touches.Count; } }
		public static Touch[] touches { get { return s_Touches.ToArray(); } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
	}
}
