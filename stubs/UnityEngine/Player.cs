// Stand-in for the Unity engine: the player loop. It keeps the live scene objects, runs the script
// lifecycle (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) by reflection, steps
// coroutines and Invoke calls, copies objects for Instantiate, fills serialized fields as the editor's
// saved data would, and loads levels. The host (the start program, the tests) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Each Frame call runs, in order: Start for woken scripts not yet started, trigger checks,
	/// Update, due Invoke calls, ready coroutines, LateUpdate, OnGUI, touch phase updates and due
	/// delayed destroys. A level load asked for during the frame runs after that, and then the
	/// frame count and clocks advance by Time's delta, or by the real elapsed time when WallClock
	/// is on. Lifecycle methods are found by name through reflection and cached per type and name.
	/// </summary>
	public static class Player
	{
		internal const float Step = 1f / 30f;
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly List<GameObject> live = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly List<Type> filling = new List<Type>();
		static bool inFrame;
		static System.Diagnostics.Stopwatch wallClock;
		static int pendingLevel = -1;
		static AsyncOperation pendingOp;
		static string resourcesPath;

		class InvokeEntry { public MonoBehaviour owner; public string method; public double due; public float rate; public bool gone; }

		// ---------------- host API ----------------
		public static Action<int> SceneBuilder;
		public static string[] SceneNames;
		public static bool QuitRequested { get; internal set; }
		public static int PendingRequests { get { return WWW.InFlight; } }
		/// <summary>Set by the start: each frame advances the time by the real time since the last one, as on a device (tests step frames of a fixed step without sleeping).</summary>
		public static bool WallClock
		{
			get { return wallClock != null; }
			set { wallClock = value ? System.Diagnostics.Stopwatch.StartNew() : null; Time.s_RealTime = 0; }
		}
		public static string ResourcesPath
		{
			get
			{
				if (resourcesPath == null)
				{
					for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
						if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources"))) { resourcesPath = Path.Combine(d.FullName, "src", "Resources"); break; }
					if (resourcesPath == null) resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
				}
				return resourcesPath;
			}
			set { resourcesPath = value; }
		}
		public static IEnumerable<GameObject> RootObjects
		{
			get
			{
				List<GameObject> roots = new List<GameObject>();
				foreach (GameObject go in live) if ((object)go.m_Transform.m_Parent == null) roots.Add(go);
				return roots;
			}
		}

		public static void WaitForRequests(int timeoutMs)
		{
			DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
			while (WWW.InFlight > 0 && DateTime.UtcNow < end) System.Threading.Thread.Sleep(2);
		}

		public static void RunSeconds(float seconds)
		{
			int n = (int)Math.Ceiling(seconds / Step - 1e-4);
			for (int i = 0; i < n; i++) Frame();
		}

		public static void Frame()
		{
			if (inFrame) return;
			inFrame = true;
			try
			{
				List<MonoBehaviour> all = Behaviours();
				foreach (MonoBehaviour mb in all)
				{
					if (mb.m_Destroyed || mb.m_Started || !mb.m_Awoken || !mb.enabled || !mb.m_GameObject.activeInHierarchy) continue;
					mb.m_Started = true;
					if (Call(mb, "Start") is IEnumerator e) StartCoroutine(mb, e, null);
				}
				// Triggers are checked once per frame here, before Update, and this stub never
				// calls FixedUpdate, unlike Unity, which runs FixedUpdate and its trigger events
				// on a separate fixed physics step.
				Physics.FireTriggers();
				RunEach(all, "Update");
				foreach (InvokeEntry inv in invokes.ToArray())
				{
					if (inv.gone || inv.owner.m_Destroyed) { inv.gone = true; continue; }
					if (Time.s_Time + 1e-4 < inv.due) continue;
					if (inv.rate >= 0f) inv.due += Math.Max(inv.rate, 1e-4f); else inv.gone = true;
					CallNamed(inv.owner, inv.method, null);
				}
				invokes.RemoveAll(i => i.gone);
				foreach (Coroutine co in coroutines.ToArray())
				{
					if (co.m_Done) continue;
					if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy) { co.m_Done = true; continue; }
					if (Ready(co)) Advance(co);
				}
				coroutines.RemoveAll(c => c.m_Done);
				RunEach(Behaviours(), "LateUpdate");
				GUI.Shown.Clear();
				// OnGUI runs once per frame here, whereas Unity calls it at least twice per frame
				// (a layout pass and a repaint pass) and again for each input event.
				RunEach(Behaviours(), "OnGUI");
				for (int i = 0; i < Input.s_Touches.Count; i++) { Touch t = Input.s_Touches[i]; t.phase = TouchPhase.Stationary; Input.s_Touches[i] = t; }
				double now = Time.s_Time + 1e-4;
				List<KeyValuePair<Object, double>> due = destroys.FindAll(d => d.Value <= now);
				destroys.RemoveAll(d => d.Value <= now);
				foreach (KeyValuePair<Object, double> d in due) DestroyNow(d.Key);
			}
			finally { inFrame = false; }
			if (pendingLevel >= 0) { int level = pendingLevel; pendingLevel = -1; DoLoad(level); }
			Time.s_FrameCount++;
			if (wallClock != null)
			{
				// A frame lasts at least a step; the game time then advances by the real time since the last frame, as the engine's does.
				double ahead = Time.s_RealTime + Step - wallClock.Elapsed.TotalSeconds;
				if (ahead > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(ahead));
				Time.s_DeltaTime = wallClock.Elapsed.TotalSeconds - Time.s_RealTime;
			}
			Time.s_Time += Time.s_DeltaTime * Time.timeScale;
			Time.s_RealTime += Time.s_DeltaTime;
		}

		/// <summary>A finger lands at a screen point and stays down until ReleaseTouches.</summary>
		public static void Touch(Vector2 position)
		{
			Input.s_Touches.Add(new Touch { fingerId = Input.s_Touches.Count, position = position, phase = TouchPhase.Began });
		}

		/// <summary>
		/// Fingers vanish at once here, so scripts never see a touch in the Ended phase, as Unity
		/// reports when a finger lifts; touches also never take the Moved phase.
		/// </summary>
		public static void ReleaseTouches() { Input.s_Touches.Clear(); }

		/// <summary>Presses the immediate-mode GUI button with this text in the next OnGUI pass.</summary>
		public static void PressGUI(string text) { GUI.s_Pressed = text; }

		public static void Reset()
		{
			Input.s_Touches.Clear(); GUI.s_Pressed = null;
			foreach (GameObject root in RootObjects) DestroyNow(root);
			live.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
			pendingLevel = -1; pendingOp = null; QuitRequested = false;
			Resources.ClearCache();
			Application.s_LoadedLevel = 0; Application.s_LoadedLevelName = "";
			Time.s_Time = 0; Time.s_RealTime = 0; Time.s_FrameCount = 0; Time.s_LevelLoadTime = 0; Time.timeScale = 1f;
			Random.Reseed();
		}

		// ---------------- registry ----------------
		internal static void Register(GameObject go) { live.Add(go); }
		internal static List<GameObject> Live() { return live; }
		internal static List<GameObject> Subtree(GameObject go)
		{
			List<GameObject> list = new List<GameObject>();
			AddSubtree(go, list);
			return list;
		}
		static void AddSubtree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform c in go.m_Transform.m_Children) AddSubtree(c.m_GameObject, list);
		}
		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in live)
				foreach (Component c in go.m_Components)
					if (c is MonoBehaviour mb) list.Add(mb);
			return list;
		}
		static void RunEach(List<MonoBehaviour> all, string method)
		{
			foreach (MonoBehaviour mb in all)
				if (!mb.m_Destroyed && mb.m_Started && mb.enabled && mb.m_GameObject.activeInHierarchy) Call(mb, method);
		}
		internal static Transform TransformOf(Object o)
		{
			if (o is GameObject go) return go.m_Transform;
			if (o is Component c) return c.transform;
			return null;
		}

		internal static GameObject FindPath(GameObject start, string path, bool matchStart, bool includeInactive = false)
		{
			string[] parts = path.Split('/');
			if (matchStart) return start.name == parts[0] ? Descend(start, parts, 1, includeInactive) : null;
			return Descend(start, parts, 0, includeInactive);
		}
		static GameObject Descend(GameObject go, string[] parts, int i, bool includeInactive)
		{
			if (i == parts.Length) return go;
			if (parts[i] == "") return Descend(go, parts, i + 1, includeInactive);
			foreach (Transform c in go.m_Transform.m_Children)
			{
				if (c.m_GameObject.name != parts[i] || (!includeInactive && !c.m_GameObject.m_ActiveSelf)) continue;
				GameObject found = Descend(c.m_GameObject, parts, i + 1, includeInactive);
				if (found != null) return found;
			}
			return null;
		}

		internal static List<Component> Collect(GameObject go, Type type, bool children, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			foreach (GameObject g in children ? Subtree(go) : new List<GameObject> { go })
			{
				if (children && !includeInactive && !g.activeInHierarchy) continue;
				foreach (Component c in g.m_Components) if (type.IsInstanceOfType(c)) list.Add(c);
			}
			return list;
		}

		// ---------------- components and activation ----------------
		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == typeof(Transform)) return go.m_Transform;
			if (!Addable(type))
			{
				Debug.LogError("AddComponent: " + type + " is not a component type");
				return null;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1 })
					if (t != null && FirstOf(go, t) == null) AddComponent(go, t);
			Component comp = (Component)Activator.CreateInstance(type, true);
			comp.m_GameObject = go;
			go.m_Components.Add(comp);
			Fill(comp, go);
			if (!go.m_Asset && comp is MonoBehaviour mb && go.activeInHierarchy && !mb.m_Awoken) Wake(mb);
			return comp;
		}
		// A concrete component type; the bare script/behaviour bases can't be added, as in Unity.
		internal static bool Addable(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);
		}
		static Component FirstOf(GameObject go, Type t)
		{
			foreach (Component c in go.m_Components) if (t.IsInstanceOfType(c)) return c;
			return null;
		}
		static void Wake(MonoBehaviour mb)
		{
			mb.m_Awoken = true;
			Call(mb, "Awake");
			if (mb.enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Call(mb, "OnEnable");
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			Notify(go, nowActive);
			foreach (Transform c in go.m_Transform.m_Children.ToArray())
				if (c.m_GameObject.m_ActiveSelf) ActivationChanged(c.m_GameObject, nowActive);
		}
		internal static void Notify(GameObject go, bool nowActive)
		{
			if (go.m_Asset || go.m_Destroyed) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
				if (nowActive)
				{
					if (!mb.m_Awoken) Wake(mb);
					else if (mb.enabled) Call(mb, "OnEnable");
				}
				else if (mb.m_Awoken && mb.enabled)
				{
					Call(mb, "OnDisable");
					foreach (Coroutine co in coroutines) if (co.m_Owner == mb) co.m_Done = true;
				}
			}
		}

		// ---------------- what the editor would have saved ----------------
		static FieldInfo[] SerializedFields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(All))
					if (!f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
						list.Add(f);
			return fieldCache[type] = list.ToArray();
		}

		static bool IsSerializableClass(Type t)
		{
			string ns = t.Namespace ?? "";
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
				&& !ns.StartsWith("System") && !ns.StartsWith("Microsoft") && !ns.StartsWith("LitJson")
				&& t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType) return t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false);
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			return IsSerializableClass(t);
		}

		static void Fill(object target, GameObject host)
		{
			filling.Add(target.GetType());
			try
			{
				foreach (FieldInfo f in SerializedFields(target.GetType()))
				{
					if (f.GetValue(target) != null) continue;
					object v = MakeValue(f.FieldType, f.Name, host);
					if (v != null) f.SetValue(target, v);
				}
			}
			finally { filling.RemoveAt(filling.Count - 1); }
		}

		static object MakeValue(Type t, string name, GameObject host)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (t.IsAbstract || t.IsInterface || filling.Exists(f => t.IsAssignableFrom(f))) return null;
			if (typeof(MonoBehaviour).IsAssignableFrom(t))
			{
				// A scene's manager (a root object named after its script) is that object, as the saved
				// reference to it would be; the field gets no copy of its own.
				foreach (GameObject root in RootObjects)
					if (root != host && !root.m_Asset && root.name == t.Name && FirstOf(root, t) != null) return FirstOf(root, t);
			}
			// An unassigned GameObject or component field gets a new placeholder child object
			// here, whereas Unity leaves an unassigned object reference null.
			if (t == typeof(GameObject) || Addable(t))
			{
				GameObject child = new GameObject(name, host.m_Asset);
				child.m_Placeholder = true;
				child.m_Transform.SetParentRaw(host.m_Transform);
				if (t == typeof(GameObject)) return child;
				return AddComponent(child, t);
			}
			if (!IsSerializableClass(t)) return null;
			object o = Activator.CreateInstance(t, true);
			Fill(o, host);
			return o;
		}

		// ---------------- Instantiate ----------------
		internal static Object Instantiate(Object original, Transform parent)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original is Component sc ? sc.m_GameObject : original as GameObject;
			if (srcRoot == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject root = CopyTree(srcRoot, parent, map, sources);
			foreach (Component s in sources) CopyFields(s, (Object)map[s], map);
			root.name = srcRoot.name + "(Clone)";
			if (root.activeInHierarchy) ActivationChanged(root, true);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject dst = new GameObject(src.name, false);
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.m_Placeholder = src.m_Placeholder;
			dst.tag = src.tag; dst.layer = src.layer; dst.isStatic = src.isStatic;
			map[src] = dst; map[src.m_Transform] = dst.m_Transform;
			dst.m_Transform.SetParentRaw(parent);
			dst.m_Transform.localPosition = src.m_Transform.localPosition;
			dst.m_Transform.localRotation = src.m_Transform.localRotation;
			dst.m_Transform.localScale = src.m_Transform.localScale;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = dst;
				dst.m_Components.Add(n);
				map[c] = n;
				sources.Add(c);
			}
			foreach (Transform child in src.m_Transform.m_Children) CopyTree(child.m_GameObject, dst.m_Transform, map, sources);
			return dst;
		}

		static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(Object) && t != typeof(Component) && t != null; t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour)) continue;
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(All))
				{
					if (f.IsStatic || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || !IsSerializableType(f.FieldType))) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Array a && a.Rank == 1)
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) if (copy.GetValue(i) is Object) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list) copy.Add(Remap(e, map));
				return copy;
			}
			return v;
		}

		// ---------------- destroy and level load ----------------
		internal static void ScheduleDestroy(Object obj, float t)
		{
			destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				List<GameObject> all = Subtree(go);
				foreach (GameObject g in all)
				{
					bool active = g.activeInHierarchy;
					foreach (Component c in g.m_Components.ToArray()) if (c is MonoBehaviour mb) Retire(mb, active);
				}
				foreach (GameObject g in all)
				{
					g.m_Destroyed = true;
					foreach (Component c in g.m_Components) c.m_Destroyed = true;
					live.Remove(g);
				}
				if ((object)go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
			}
			else if (obj is Component c)
			{
				if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
				if (c is MonoBehaviour mb) Retire(mb, c.m_GameObject.activeInHierarchy);
				c.m_Destroyed = true;
				c.m_GameObject.m_Components.Remove(c);
			}
			else obj.m_Destroyed = true;
		}
		static void Retire(MonoBehaviour mb, bool active)
		{
			if (mb.m_Destroyed || !mb.m_Awoken) return;
			if (active && mb.enabled) Call(mb, "OnDisable");
			Call(mb, "OnDestroy");
		}

		internal static AsyncOperation LoadLevel(int index)
		{
			AsyncOperation op = new AsyncOperation();
			if (inFrame) { pendingLevel = index; pendingOp = op; }
			else { pendingOp = op; DoLoad(index); }
			return op;
		}
		static void DoLoad(int index)
		{
			foreach (GameObject root in RootObjects) if (!root.m_Keep) DestroyNow(root);
			Application.s_LoadedLevel = index;
			Application.s_LoadedLevelName = SceneNames != null && index >= 0 && index < SceneNames.Length ? SceneNames[index] : "";
			Time.s_LevelLoadTime = Time.s_Time;
			if (SceneBuilder != null) SceneBuilder(index);
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_Awoken && !mb.m_Destroyed) CallMessage(mb, "OnLevelWasLoaded", index);
			if (pendingOp != null) { pendingOp.m_Done = true; pendingOp = null; }
		}

		// ---------------- coroutines and Invoke ----------------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (owner.m_GameObject == null || owner.m_GameObject.m_Asset || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine, m_Method = method };
			coroutines.Add(co);
			Advance(co);
			return co;
		}
		static bool Ready(Coroutine co)
		{
			if (Time.s_FrameCount < co.m_ResumeFrame) return false;
			object w = co.m_Wait;
			if (w is WaitForSeconds) return Time.s_Time + 1e-4 >= co.m_WaitUntil;
			if (w is WWW www) return www.isDone;
			if (w is Coroutine c) return c.m_Done;
			if (w is AsyncOperation op) return op.isDone;
			return true;
		}
		static void Advance(Coroutine co)
		{
			try
			{
				if (!co.m_Routine.MoveNext()) { co.m_Done = true; return; }
			}
			catch (Exception e)
			{
				co.m_Done = true;
				Debug.LogError("Exception in coroutine of " + co.m_Owner.GetType().Name + ": " + e);
				return;
			}
			object y = co.m_Routine.Current;
			co.m_ResumeFrame = Time.s_FrameCount + 1;
			co.m_Wait = y;
			if (y is WaitForSeconds ws) co.m_WaitUntil = (float)(Time.s_Time + ws.m_Seconds);
			else if (y is IEnumerator e) co.m_Wait = StartCoroutine(co.m_Owner, e, null);
		}
		internal static void StopCoroutines(MonoBehaviour owner, string method, IEnumerator routine)
		{
			foreach (Coroutine co in coroutines)
				if (co.m_Owner == owner && ((method == null && routine == null) || (method != null && co.m_Method == method) || (routine != null && co.m_Routine == routine)))
					co.m_Done = true;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.s_Time + time, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (InvokeEntry i in invokes) if (i.owner == owner && (method == null || i.method == method)) i.gone = true;
		}
		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			foreach (InvokeEntry i in invokes) if (!i.gone && i.owner == owner && (method == null || i.method == method)) return true;
			return false;
		}

		// ---------------- calling script methods by name ----------------
		static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			string key = type.FullName + "|" + name + "|" + withArg;
			if (methods.TryGetValue(key, out MethodInfo cached)) return cached;
			MethodInfo found = null;
			for (int pass = withArg ? 1 : 0; pass >= 0 && found == null; pass--)
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(All))
						if (m.Name == name && m.GetParameters().Length == pass && !m.IsGenericMethodDefinition) { found = m; break; }
			return methods[key] = found;
		}
		static object Run(MonoBehaviour mb, MethodInfo m, object arg)
		{
			try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e)
			{
				Debug.LogError("Exception in " + mb.GetType().Name + "." + m.Name + ": " + e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogError(mb.GetType().Name + "." + m.Name + ": " + e.Message);
			}
			return null;
		}
		internal static object Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, false);
			return m == null ? null : Run(mb, m, null);
		}
		internal static object CallNamed(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, arg != null);
			if (m == null) { Debug.LogError("Trying to call method " + mb.GetType().Name + "." + name + " which does not exist"); return null; }
			return Run(mb, m, arg);
		}
		internal static bool CallMessage(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, true);
			if (m == null) return false;
			Run(mb, m, arg);
			return true;
		}
	}
}
