using UnityEngine;

/// <summary>
/// Brings its object in (back to the scale it woke with) or out (scaled to zero), easing there
/// over inOutTime seconds. The city turns these out while its camera slides in.
/// </summary>
public class InOutCtrl : MonoBehaviour {
	public float inOutTime = 0.3f;

	private Vector3 inScale;
	private bool isIn = true;

	protected virtual void Awake() {
		inScale = transform.localScale;
	}

	public void SetState(bool isIn) {
		this.isIn = isIn;
	}

	protected virtual void Update() {
		Vector3 target = isIn ? inScale : Vector3.zero;
		float step = inOutTime > 0f ? inScale.magnitude * Time.deltaTime / inOutTime : inScale.magnitude;
		transform.localScale = Vector3.MoveTowards(transform.localScale, target, step);
	}
}
