// Stand-in for the Unity engine: GameObject, an in-memory scene object holding its components,
// with names, tags, layers and active flags.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_Keep;			// DontDestroyOnLoad
		internal bool m_Asset;			// a loaded prefab (not in the scene)
		internal bool m_Placeholder;	// made up by the stand-in: lacking components are added on demand
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_Asset = asset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!asset) Player.Register(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }
		/// <summary>
		/// Any string is stored as the tag here, while Unity throws when the tag is not defined in
		/// the project's tag list.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		/// <summary>
		/// Any int is kept as the layer here, while Unity only accepts layers 0 to 31 and reports
		/// an error for other values.
		/// </summary>
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public bool CompareTag(string t) { return m_Tag == t; }

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool before = activeInHierarchy;
			m_ActiveSelf = value;
			if (before != activeInHierarchy) Player.ActivationChanged(this, !before);
		}
		public void SetActiveRecursively(bool state)
		{
			bool before = activeInHierarchy;
			List<bool> old = new List<bool>();
			List<GameObject> all = Player.Subtree(this);
			foreach (GameObject g in all) { old.Add(g.activeInHierarchy); g.m_ActiveSelf = state; }
			for (int i = 0; i < all.Count; i++)
				if (old[i] != all[i].activeInHierarchy) Player.Notify(all[i], state);
		}

		// --- components ---
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c)) return c;
			if (m_Placeholder && Player.Addable(type)) return AddComponent(type);
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
				if (c.GetType().Name == type) return c;
			return null;
		}
		public Component[] GetComponents(Type type) { return ToArray(Player.Collect(this, type, false, true), type); }
		public T[] GetComponents<T>() { return ToArray<T>(Player.Collect(this, typeof(T), false, true)); }
		public Component GetComponentInChildren(Type type)
		{
			List<Component> all = Player.Collect(this, type, true, false);
			if (all.Count > 0) return all[0];
			return m_Placeholder && Player.Addable(type) ? AddComponent(type) : null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return ToArray(Player.Collect(this, type, true, includeInactive), type); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return ToArray<T>(Player.Collect(this, typeof(T), true, includeInactive)); }
		// Like Unity, the array has the element type asked for.
		static Component[] ToArray(List<Component> list, Type type)
		{
			Array arr = Array.CreateInstance(typeof(Component).IsAssignableFrom(type) ? type : typeof(Component), list.Count);
			for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
			return (Component[])arr;
		}
		static T[] ToArray<T>(List<Component> list)
		{
			T[] arr = new T[list.Count];
			for (int i = 0; i < list.Count; i++) arr[i] = (T)(object)list[i];
			return arr;
		}
		public Component AddComponent(Type type) { return Player.AddComponent(this, type); }
		public T AddComponent<T>() where T : Component { return (T)Player.AddComponent(this, typeof(T)); }

		// --- shortcut properties: the component of that kind, or null (a placeholder never gives null) ---
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		// --- messages ---
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour mb && Player.CallMessage(mb, methodName, value)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// --- finding scene objects ---
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			string path = name.TrimStart('/');
			foreach (GameObject root in Player.RootObjects)
			{
				if (!root.activeSelf) continue;
				GameObject found = Player.FindPath(root, path, true);
				if (found != null) return found;
			}
			if (name.StartsWith("/")) return null;
			foreach (GameObject go in Player.Live())
			{
				if (!go.activeInHierarchy) continue;
				GameObject found = Player.FindPath(go, path, true);
				if (found != null) return found;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		/// <summary>
		/// A tag no object carries gives an empty array here, while Unity throws when the tag is
		/// not defined in the project's tag list.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Player.Live())
				if (go.activeInHierarchy && go.m_Tag == tag) list.Add(go);
			return list.ToArray();
		}
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
