// Stand-in for the Unity engine: MonoBehaviour (script components) with coroutines and Invoke;
// the frame loop that drives them is in Player.cs.
using System.Collections;

namespace UnityEngine
{
	public partial class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object r = Player.CallNamed(this, methodName, value);
			return r is IEnumerator e ? Player.StartCoroutine(this, e, methodName) : null;
		}
		public void StopCoroutine(string methodName) { Player.StopCoroutines(this, methodName, null); }
		public void StopCoroutine(IEnumerator routine) { Player.StopCoroutines(this, null, routine); }
		public void StopAllCoroutines() { Player.StopCoroutines(this, null, null); }

		public void Invoke(string methodName, float time) { Player.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Player.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Player.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Player.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return Player.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return Player.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_Method;
		internal bool m_Done;
		internal object m_Wait;
		internal float m_WaitUntil;
		internal int m_ResumeFrame;
		internal Coroutine() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// Progress is only 0 or 1 here, with none of the values in between that Unity reports
		/// while loading.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0f; } }
	}
}
