using UnityEngine;
using SelveLix.Data;

/// <summary>
/// A position and Euler rotation as the battle server sends and receives them, flat in the object
/// under px, py, pz and rx, ry, rz. Units and drop items take their place from it.
/// </summary>
public class NetTransform {
	public Vector3 Position { get; set; }
	public Vector3 AngleRotation { get; set; }

	/// <summary>
	/// A missing object (no "transform" key) gives the origin with no rotation.
	/// </summary>
	public static NetTransform FromUJObject(UJObject param) {
		NetTransform nt = new NetTransform();
		if (param != null) {
			nt.Position = new Vector3(param.GetFloat("px"), param.GetFloat("py"), param.GetFloat("pz"));
			nt.AngleRotation = new Vector3(param.GetFloat("rx"), param.GetFloat("ry"), param.GetFloat("rz"));
		}
		return nt;
	}

	public static NetTransform FromTransform(Transform t) {
		NetTransform nt = new NetTransform();
		nt.Position = t.position;
		nt.AngleRotation = t.localEulerAngles;
		return nt;
	}

	public UJObject ToUJObject() {
		UJObject o = UJObject.NewInstance();
		o.PutFloat("px", Position.x);
		o.PutFloat("py", Position.y);
		o.PutFloat("pz", Position.z);
		o.PutFloat("rx", AngleRotation.x);
		o.PutFloat("ry", AngleRotation.y);
		o.PutFloat("rz", AngleRotation.z);
		return o;
	}

	/// <summary>
	/// Places the transform here.
	/// </summary>
	public void Update(Transform t) {
		t.position = Position;
		t.localEulerAngles = AngleRotation;
	}
}
