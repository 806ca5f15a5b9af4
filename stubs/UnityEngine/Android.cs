// Stand-in for the Unity engine: AndroidJavaObject / AndroidJavaClass, the bridge to the device's Java
// side. There is no Java VM here. On the Android platform (Application.platform) a Java class that the
// device's stand-in holds (a class of the same full name in stubs/Sdk, assembly Sdk) answers by its
// public methods of the called name; every other call is logged and answers the default value.
using System;
using System.Reflection;

namespace UnityEngine
{
	public partial class AndroidJavaObject : IDisposable
	{
		readonly string m_Class;
		readonly Type m_Type;
		readonly object m_Object;

		protected AndroidJavaObject(string className, bool isClass) { m_Class = className; m_Type = JavaClass(className); }
		public AndroidJavaObject(string className, params object[] args)
		{
			m_Class = className;
			m_Type = JavaClass(className);
			if (m_Type != null) m_Object = Activator.CreateInstance(m_Type, args);
			else Log("new", args);
		}
		AndroidJavaObject(object javaObject) { m_Object = javaObject; m_Type = javaObject.GetType(); m_Class = m_Type.FullName; }

		static Type JavaClass(string className)
		{
			return Application.platform == RuntimePlatform.Android ? Type.GetType(className + ", Sdk") : null;
		}

		void Log(string what, object[] args)
		{
			Debug.Log("AndroidJavaObject " + m_Class + "." + what + "(" + (args == null ? "" : string.Join(", ", args)) + (m_Type == null ? "): no device" : "): a no-op on the device's stand-in"));
		}

		T Invoke<T>(string methodName, object[] args, bool isStatic)
		{
			args = args ?? new object[0];
			MethodInfo method = m_Type == null ? null : m_Type.GetMethod(methodName, BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance));
			if (method == null || method.GetParameters().Length != args.Length)
			{
				Log(methodName, args);
				return default(T);
			}
			object result = method.Invoke(m_Object, args);
			if (result != null && typeof(T) == typeof(AndroidJavaObject)) result = new AndroidJavaObject(result);
			return result == null ? default(T) : (T)result;
		}

		public void Call(string methodName, params object[] args) { Invoke<object>(methodName, args, false); }
		public T Call<T>(string methodName, params object[] args) { return Invoke<T>(methodName, args, false); }
		public void CallStatic(string methodName, params object[] args) { Invoke<object>(methodName, args, true); }
		public T CallStatic<T>(string methodName, params object[] args) { return Invoke<T>(methodName, args, true); }
		public T Get<T>(string fieldName) { Log(fieldName, null); return default(T); }
		public void Set<T>(string fieldName, T val) { Log(fieldName, new object[] { val }); }
		public virtual void Dispose() { }
	}

	public partial class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true) { }
	}
}
