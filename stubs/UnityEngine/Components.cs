// Stand-in for the Unity engine: the built-in components (camera, colliders, renderers, animation,
// audio, particles, GUI texture; navigation is in Navigation.cs). Nothing is drawn, simulated or heard: they are plain
// objects that hold the values set on them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float near { get { return nearClipPlane; } set { nearClipPlane = value; } }
		public float far { get { return farClipPlane; } set { farClipPlane = value; } }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		/// <summary>
		/// This takes the first object tagged MainCamera and gives null if that object has no
		/// Camera, whether or not its camera is enabled; Unity instead gives the first enabled
		/// camera among those tagged MainCamera.
		/// </summary>
		public static Camera main { get { return GameObject.FindGameObjectWithTag("MainCamera") is GameObject go ? go.GetComponent<Camera>() : null; } }
		public static Camera mainCamera { get { return main; } }
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Object o in FindObjectsOfType(typeof(Camera))) if (((Camera)o).enabled) list.Add((Camera)o);
				return list.ToArray();
			}
		}

		// A plain orthographic mapping: the camera looks down its forward axis, orthographicSize world
		// units fill half the screen height.
		float PixelsPerUnit { get { return Screen.height / (2f * (orthographicSize == 0f ? 1f : orthographicSize)); } }
		/// <summary>
		/// Every camera maps orthographically here, ignoring fieldOfView and the clip planes. Unity
		/// projects through the camera's own projection, so a perspective camera gives other screen
		/// points in Unity. For example, with Screen.height 600 and orthographicSize 5, one world
		/// unit is 60 pixels.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(l.x * PixelsPerUnit + Screen.width / 2f, l.y * PixelsPerUnit + Screen.height / 2f, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 l = new Vector3((position.x - Screen.width / 2f) / PixelsPerUnit, (position.y - Screen.height / 2f) / PixelsPerUnit, position.z);
			return transform.position + transform.rotation * l;
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.forward);
		}
	}

	public partial class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public partial class CharacterController : Collider
	{
		public Vector3 velocity { get; private set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public Vector3 center { get; set; }
		// No physics: the move is made in full.
		public CollisionFlags Move(Vector3 motion)
		{
			transform.position += motion;
			velocity = motion / Time.deltaTime;
			return CollisionFlags.None;
		}
	}

	public partial class ControllerColliderHit
	{
		public CharacterController controller { get; internal set; }
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
	}

	public partial class Renderer : Component
	{
		Material[] m_Materials = { new Material() };
		[System.NonSerialized] bool m_Own;
		public bool enabled { get; set; } = true;
		// Like Unity, material/materials give this renderer its own copies; sharedMaterial does not.
		public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { m_Materials = new[] { value }; } }
		public Material material
		{
			get { return materials.Length > 0 ? m_Materials[0] : null; }
			set { m_Materials = new[] { value }; m_Own = true; }
		}
		public Material[] materials
		{
			get
			{
				if (!m_Own)
				{
					m_Own = true;
					for (int i = 0; i < m_Materials.Length; i++) if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]);
				}
				return m_Materials;
			}
			set { m_Materials = (Material[])value.Clone(); m_Own = true; }
		}
	}

	public partial class MeshRenderer : Renderer { }

	public partial class LineRenderer : Renderer
	{
		readonly List<Vector3> m_Positions = new List<Vector3>();
		public void SetVertexCount(int count)
		{
			while (m_Positions.Count < count) m_Positions.Add(Vector3.zero);
			if (m_Positions.Count > count) m_Positions.RemoveRange(count, m_Positions.Count - count);
		}
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public partial class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
	}

	public partial class AnimationState
	{
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public bool enabled { get; set; }
		public int layer { get; set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float normalizedTime { get; set; }
		public float length { get { return clip.length; } }
		public WrapMode wrapMode { get; set; }
	}

	// Animation holds the states asked for and which one plays; no time passes inside it.
	public partial class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		string m_Playing;
		public WrapMode wrapMode { get; set; }
		public AnimationClip clip { get; set; }

		public AnimationState this[string name]
		{
			get
			{
				// An unknown name here makes a new enabled-less state whose clip has length 1, so
				// GetClip never gives null. Unity gives null for an animation that was never
				// added.
				if (!m_States.TryGetValue(name, out AnimationState s))
					m_States[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name }, wrapMode = wrapMode };
				return s;
			}
		}
		public IEnumerator GetEnumerator() { return new List<AnimationState>(m_States.Values).GetEnumerator(); }
		public AnimationClip GetClip(string name) { return this[name].clip; }
		/// <summary>
		/// IsPlaying stays true until Stop or another Play, because no time passes here. In Unity
		/// it turns false once a clip with WrapMode.Once ends.
		/// </summary>
		public bool IsPlaying(string name) { return m_Playing == name; }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		/// <summary>
		/// This always returns true and ignores the mode, so other states stay enabled. Unity
		/// returns false for a missing clip and, with StopSameLayer or StopAll, stops the other
		/// states.
		/// </summary>
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			s.enabled = true; s.time = 0f;
			m_Playing = animation;
			return true;
		}
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
		public void Stop() { m_Playing = null; foreach (AnimationState s in m_States.Values) s.enabled = false; }
		public void Stop(string name) { if (m_Playing == name) m_Playing = null; this[name].enabled = false; }
	}

	public partial class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop or Pause whenever a clip is set. Unity clears it when a
		/// non-looping clip reaches its end.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public partial class ParticleEmitter : Component
	{
		public bool enabled { get; set; } = true;
		public bool emit { get; set; } = true;
	}

	public enum ObstacleAvoidanceType
	{
		NoObstacleAvoidance = 0, LowQualityObstacleAvoidance = 1, MedQualityObstacleAvoidance = 2,
		GoodQualityObstacleAvoidance = 3, HighQualityObstacleAvoidance = 4
	}

	public partial class GUITexture : Behaviour
	{
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }
	}
}
