// Stand-in for the Unity engine: AndroidJavaObject / AndroidJavaClass. There is no Java VM here:
// every call is logged and answers the default value.
using System;

namespace UnityEngine
{
	public partial class AndroidJavaObject : IDisposable
	{
		readonly string m_Class;
		protected AndroidJavaObject(string className, bool isClass) { m_Class = className; }
		public AndroidJavaObject(string className, params object[] args) { m_Class = className; Log("new", args); }

		void Log(string what, object[] args)
		{
			Debug.Log("AndroidJavaObject " + m_Class + "." + what + "(" + (args == null ? "" : string.Join(", ", args)) + "): no device");
		}

		public void Call(string methodName, params object[] args) { Log(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { Log(methodName, args); return default(T); }
		public void CallStatic(string methodName, params object[] args) { Log(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { Log(methodName, args); return default(T); }
		public T Get<T>(string fieldName) { Log(fieldName, null); return default(T); }
		public void Set<T>(string fieldName, T val) { Log(fieldName, new object[] { val }); }
		public virtual void Dispose() { }
	}

	public partial class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true) { }
	}
}
