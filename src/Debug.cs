using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's own log front: when enabled, each line goes to the engine log and into msgQueue,
/// which DetectGlobalArgs draws (type 1 log, 2 warning, 3 error). The queue keeps the newest
/// MAX_MSG_COUNT lines.
/// </summary>
public static class Debug {
	public static bool enable = true;
	public static int MAX_MSG_COUNT = 200;
	public static Queue<SimpleLog> msgQueue = new Queue<SimpleLog>();

	public static void Log(object message) {
		if (!enable) return;
		UnityEngine.Debug.Log(message);
		Enqueue(1, message);
	}

	public static void LogWarning(object message) {
		if (!enable) return;
		UnityEngine.Debug.LogWarning(message);
		Enqueue(2, message);
	}

	public static void LogError(object message) {
		if (!enable) return;
		UnityEngine.Debug.LogError(message);
		Enqueue(3, message);
	}

	public static void DrawLine(Vector3 start, Vector3 end, Color color) {
		if (!enable) return;
		UnityEngine.Debug.DrawLine(start, end, color);
	}

	public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) {
		if (!enable) return;
		UnityEngine.Debug.DrawLine(start, end, color, duration);
	}

	static void Enqueue(int type, object message) {
		lock (msgQueue) {
			msgQueue.Enqueue(new SimpleLog(type, message == null ? "Null" : message.ToString()));
			while (msgQueue.Count > MAX_MSG_COUNT) {
				msgQueue.Dequeue();
			}
		}
	}
}
