using UnityEngine;

/// <summary>
/// One soldier figure of a unit group. Pivots die in order of id as the group loses troops; the
/// one flagged center carries the group's facing and its selection ring (child "ring").
/// </summary>
public class ArmyPivotCtrl : MonoBehaviour {
	public int id;
	public bool center;

	private Transform ringPivot;

	public int Id {
		get { return id; }
	}

	void Awake() {
		ringPivot = transform.FindChild("ring");
		ShowRing(false);
	}

	public void ShowRing(bool show) {
		if (ringPivot != null) {
			ringPivot.renderer.enabled = show;
		}
	}

	/// <summary>
	/// Dresses the figure in another texture, as enemy units get the blue one; the ring keeps its own.
	/// </summary>
	public void ChangeColor(Texture texture) {
		foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
			if (r.transform != ringPivot) {
				r.material.mainTexture = texture;
			}
		}
	}
}
