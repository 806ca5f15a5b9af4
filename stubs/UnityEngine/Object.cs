// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object. A destroyed
// object compares equal to null, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Object
	{
		static int nextId;
		readonly int m_Id = ++nextId;
		string m_Name = "";
		internal bool m_Destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value ?? ""; } }
		public override int GetHashCode() { return m_Id; }
		public override bool Equals(object other) { return Compare(this, other as Object) && (other == null || other is Object); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool Compare(Object x, Object y)
		{
			bool xNull = (object)x == null, yNull = (object)y == null;
			if (xNull && yNull) return true;
			if (yNull) return x.m_Destroyed;
			if (xNull) return y.m_Destroyed;
			return ReferenceEquals(x, y);
		}
		public static bool operator ==(Object x, Object y) { return Compare(x, y); }
		public static bool operator !=(Object x, Object y) { return !Compare(x, y); }
		public static implicit operator bool(Object o) { return !Compare(o, null); }

		public static Object Instantiate(Object original) { return Player.Instantiate(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Awake and OnEnable of the copy have already run when position and rotation are set
			// below; in Unity they already see the given pose.
			Object copy = Player.Instantiate(original, null);
			Transform t = Player.TransformOf(copy);
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj != null) Player.ScheduleDestroy(obj, t); }
		public static void DontDestroyOnLoad(Object target)
		{
			Transform t = Player.TransformOf(target);
			if (t != null) t.root.gameObject.m_Keep = true;
		}
		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject go in Player.Live())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.m_Components)
					if (type.IsInstanceOfType(c)) list.Add(c);
			}
			Array arr = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), list.Count);
			for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
			return (Object[])arr;
		}
	}

	public partial class ScriptableObject : Object { }
}
