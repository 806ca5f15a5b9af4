// Stand-in for the Unity engine: the smallest geometric physics, for the hits a job's result rests on.
// A collider is a sphere around its transform (CharacterController: its radius; a plain Collider:
// radius 0.5) or an axis-aligned box (BoxCollider: center and size, scaled). Raycasts and overlaps test
// the enabled colliders of active objects on the layers asked; a ray that starts inside a collider does
// not hit it, as in Unity. Each frame, a trigger collider that overlaps another collider sends
// OnTriggerEnter to both objects once (again after they part). No forces and no collisions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);
		static List<KeyValuePair<Collider, Collider>> touching = new List<KeyValuePair<Collider, Collider>>();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { RaycastHit hit; return Raycast(origin, direction, out hit, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers); }

		/// <summary>The nearest collider on the layers that the ray meets within distance.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return false;
			float best = distance;
			foreach (Collider c in Colliders(layerMask))
			{
				float t = c is BoxCollider ? BoxHit((BoxCollider)c, origin, dir) : SphereHit(c, origin, dir);
				if (t >= 0f && t <= best)
				{
					best = t;
					hitInfo = new RaycastHit { collider = c, distance = t, point = origin + dir * t };
				}
			}
			return hitInfo.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> hits = new List<Collider>();
			foreach (Collider c in Colliders(layerMask))
				if (Distance(c, position) <= radius) hits.Add(c);
			return hits.ToArray();
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2) { }

		/// <summary>Run by the player each frame: triggers that came to overlap another collider are told once.</summary>
		internal static void FireTriggers()
		{
			List<Collider> all = Colliders(~0);
			List<KeyValuePair<Collider, Collider>> now = new List<KeyValuePair<Collider, Collider>>();
			foreach (Collider trigger in all)
			{
				if (!trigger.isTrigger) continue;
				foreach (Collider other in all)
				{
					if (other == trigger || other.gameObject == trigger.gameObject) continue;
					if (Distance(other, trigger.transform.position) > Size(trigger)) continue;
					now.Add(new KeyValuePair<Collider, Collider>(trigger, other));
					if (touching.Exists(p => ReferenceEquals(p.Key, trigger) && ReferenceEquals(p.Value, other))) continue;
					trigger.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
					if (other.gameObject != null && other.gameObject.activeInHierarchy)
						other.gameObject.SendMessage("OnTriggerEnter", trigger, SendMessageOptions.DontRequireReceiver);
				}
			}
			touching = now;
		}

		static List<Collider> Colliders(int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) list.Add(c);
			}
			return list;
		}

		static float Radius(Collider c)
		{
			CharacterController cc = c as CharacterController;
			return cc != null ? cc.radius : 0.5f;
		}

		/// <summary>A collider's reach from its centre, for triggers: the radius, or half the box's largest side.</summary>
		static float Size(Collider c)
		{
			BoxCollider box = c as BoxCollider;
			if (box == null) return Radius(c);
			Vector3 s = Vector3.Scale(box.size, box.transform.lossyScale);
			return Mathf.Max(s.x, Mathf.Max(s.y, s.z)) / 2f;
		}

		/// <summary>How far a point lies outside the collider (0 inside).</summary>
		static float Distance(Collider c, Vector3 p)
		{
			BoxCollider box = c as BoxCollider;
			if (box == null) return Mathf.Max(0f, Vector3.Distance(p, c.transform.position) - Radius(c));
			Vector3 min, max;
			Bounds(box, out min, out max);
			Vector3 q = new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
			return Vector3.Distance(p, q);
		}

		static void Bounds(BoxCollider box, out Vector3 min, out Vector3 max)
		{
			Vector3 scale = box.transform.lossyScale;
			Vector3 centre = box.transform.position + Vector3.Scale(box.center, scale);
			Vector3 half = Vector3.Scale(box.size, scale) / 2f;
			half = new Vector3(Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z));
			min = centre - half;
			max = centre + half;
		}

		/// <summary>The ray's distance to the sphere's surface, or -1 (also when it starts inside).</summary>
		static float SphereHit(Collider c, Vector3 o, Vector3 d)
		{
			float r = Radius(c);
			Vector3 m = o - c.transform.position;
			float b = Vector3.Dot(m, d), k = Vector3.Dot(m, m) - r * r;
			if (k <= 0f || b > 0f) return -1f;
			float disc = b * b - k;
			return disc < 0f ? -1f : -b - (float)Math.Sqrt(disc);
		}

		/// <summary>The ray's distance to the box (slab test), or -1 (also when it starts inside).</summary>
		static float BoxHit(BoxCollider box, Vector3 o, Vector3 d)
		{
			Vector3 min, max;
			Bounds(box, out min, out max);
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(ds[i]) < 1e-6f)
				{
					if (os[i] < mins[i] || os[i] > maxs[i]) return -1f;
					continue;
				}
				float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			return near > 0f && near <= far ? near : -1f;
		}
	}
}
