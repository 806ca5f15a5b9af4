// Stand-in for the Unity engine: Application (platform, paths, level loading), SystemInfo, Handheld
// and Debug. The platform is the desktop the program runs on, unless the environment variable
// UNITY_PLATFORM names a RuntimePlatform (UNITY_PLATFORM=Android: the build runs as on its Android device).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
		Android = 11, LinuxPlayer = 13
	}

	public static class Application
	{
		internal static int s_LoadedLevel;
		internal static string s_LoadedLevelName = "";

		public static RuntimePlatform platform
		{
			get
			{
				RuntimePlatform named;
				if (Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out named)) return named;
				if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
				if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}
		public static bool isEditor { get { return false; } }
		/// <summary>
		/// Always false here, even while a LoadLevel or LoadLevelAsync runs, unlike Unity, which
		/// reports true during a level load.
		/// </summary>
		public static bool isLoadingLevel { get { return false; } }
		public static int loadedLevel { get { return s_LoadedLevel; } }
		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		public static string persistentDataPath
		{
			get
			{
				string dir = Path.GetDirectoryName(PlayerPrefs.FilePath);
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static void LoadLevel(int index) { Player.LoadLevel(index); }
		public static void LoadLevel(string name)
		{
			int index = Player.SceneNames != null ? Array.IndexOf(Player.SceneNames, name) : -1;
			if (index < 0) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			else Player.LoadLevel(index);
		}
		public static AsyncOperation LoadLevelAsync(int index) { return Player.LoadLevel(index); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			int index = Player.SceneNames != null ? Array.IndexOf(Player.SceneNames, name) : -1;
			if (index < 0) { Debug.LogError("Level '" + name + "' couldn't be loaded."); return null; }
			return Player.LoadLevel(index);
		}
		/// <summary>
		/// Only logs the address, unlike Unity, which opens it in the system's default browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		/// <summary>
		/// Only logs and sets Player.QuitRequested, whereas Unity shuts the player down.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); Player.QuitRequested = true; }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in (" + Environment.MachineName + ")"; } }
		public static string deviceUniqueIdentifier { get { return Environment.MachineName + "-" + Environment.UserName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		/// <summary>
		/// Always 0 here, unlike Unity, which reports the graphics card's video memory in
		/// megabytes.
		/// </summary>
		public static int graphicsMemorySize { get { return 0; } }
		public static string graphicsDeviceName { get { return "None"; } }
	}

	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
	public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("Handheld.PlayFullScreenMovie: " + path);
			// Only logs the path and plays nothing, unlike Unity, which plays the movie full
			// screen on the handheld device.
			return false;
		}
	}

	public static partial class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message ?? "Null"); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + (message ?? "Null")); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + (message ?? "Null")); }
		public static void LogError(object message, Object context) { LogError(message); }
		/// <summary>
		/// These overloads draw nothing, unlike Unity, which draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}
}
