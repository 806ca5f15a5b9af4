// Stand-in for the iTween tween plug-in: the static calls the game makes. Each tween is an iTween
// component on the target that moves the value from where it is towards the end value over the
// given time, one step per frame (eased as asked), sets the end value exactly and removes itself.
// Paths are followed point to point in a straight line. A new tween of a kind replaces a running
// one of the same kind on that object. Gizmo drawing does nothing here.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType {
		linear,
		easeInOutCubic
	}

	public enum LoopType {
		none
	}

	private enum Kind {
		Move,
		Rotate,
		Scale,
		Value
	}

	private Kind kind;
	private Vector3 from;
	private Vector3 to;
	private Transform[] path;
	private float fromValue;
	private float toValue;
	private string onupdate;
	private float time;
	private float elapsed;
	private EaseType easetype = EaseType.linear;

	public static Hashtable Hash(params object[] args){
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			h[args[i]] = args[i + 1];
		}
		return h;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time){
		Launch(target, Kind.Move, position, time, EaseType.linear);
	}

	/// <summary>
	/// Keys: path (Transform[]) or position (Vector3), time, easetype.
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args){
		Transform[] p = args["path"] as Transform[];
		Vector3 end = p != null && p.Length > 0 ? p[p.Length - 1].position
			: args.ContainsKey("position") ? (Vector3)args["position"] : target.transform.position;
		iTween t = Launch(target, Kind.Move, end, TimeOf(args), EaseOf(args));
		t.path = p != null && p.Length > 0 ? p : null;
	}

	public static void RotateTo(GameObject target, Vector3 rotation, float time){
		Launch(target, Kind.Rotate, rotation, time, EaseType.linear);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time){
		Launch(target, Kind.Scale, scale, time, EaseType.linear);
	}

	public static void ScaleAdd(GameObject target, Vector3 amount, float time){
		Launch(target, Kind.Scale, target.transform.localScale + amount, time, EaseType.linear);
	}

	/// <summary>
	/// Keys: from, to (float), time, easetype, onupdate (the method that the target's
	/// SendMessage gets with each value).
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args){
		iTween t = Launch(target, Kind.Value, Vector3.zero, TimeOf(args), EaseOf(args));
		t.fromValue = System.Convert.ToSingle(args["from"]);
		t.toValue = System.Convert.ToSingle(args["to"]);
		t.onupdate = args["onupdate"] as string;
	}

	/// <summary>
	/// Removes every tween running on the target.
	/// </summary>
	public static void Stop(GameObject target){
		foreach (iTween t in target.GetComponents<iTween>()) {
			Destroy(t);
		}
	}

	public static void PutOnPath(GameObject target, Transform[] path, float percent){
		target.transform.position = PointOnPath(path, percent);
	}

	public static void PutOnPath(Transform target, Transform[] path, float percent){
		target.position = PointOnPath(path, percent);
	}

	/// <summary>
	/// The point at that fraction of the path's length, the path being straight lines between
	/// its points.
	/// </summary>
	public static Vector3 PointOnPath(Transform[] path, float percent){
		if (path.Length == 1 || percent <= 0f) {
			return path[0].position;
		}
		if (percent >= 1f) {
			return path[path.Length - 1].position;
		}
		float length = 0f;
		for (int i = 1; i < path.Length; i++) {
			length += Vector3.Distance(path[i - 1].position, path[i].position);
		}
		float left = length * percent;
		for (int i = 1; i < path.Length; i++) {
			Vector3 a = path[i - 1].position;
			Vector3 b = path[i].position;
			float seg = Vector3.Distance(a, b);
			if (left <= seg && seg > 0f) {
				return Vector3.Lerp(a, b, left / seg);
			}
			left -= seg;
		}
		return path[path.Length - 1].position;
	}

	public static void DrawPath(Transform[] path){
	}

	private static iTween Launch(GameObject target, Kind kind, Vector3 to, float time, EaseType ease){
		foreach (iTween old in target.GetComponents<iTween>()) {
			if (old.kind == kind) {
				Destroy(old);
			}
		}
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.to = to;
		t.time = time;
		t.easetype = ease;
		Transform tr = target.transform;
		t.from = kind == Kind.Move ? tr.position : kind == Kind.Rotate ? tr.eulerAngles : tr.localScale;
		return t;
	}

	private static float TimeOf(Hashtable args){
		return args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
	}

	private static EaseType EaseOf(Hashtable args){
		return args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
	}

	void Update(){
		elapsed += Time.deltaTime;
		float f = time <= 0f || elapsed >= time ? 1f : elapsed / time;
		if (easetype == EaseType.easeInOutCubic) {
			f = f < 0.5f ? 4f * f * f * f : 1f - (-2f * f + 2f) * (-2f * f + 2f) * (-2f * f + 2f) / 2f;
		}
		Apply(f);
		if (elapsed >= time) {
			Destroy(this);
		}
	}

	private void Apply(float f){
		switch (kind) {
		case Kind.Move:
			transform.position = path != null ? PointOnPath(path, f) : Vector3.Lerp(from, to, f);
			break;
		case Kind.Rotate:
			transform.eulerAngles = Vector3.Lerp(from, to, f);
			break;
		case Kind.Scale:
			transform.localScale = Vector3.Lerp(from, to, f);
			break;
		case Kind.Value:
			if (!string.IsNullOrEmpty(onupdate)) {
				gameObject.SendMessage(onupdate, fromValue + (toValue - fromValue) * f);
			}
			break;
		}
	}
}
