using UnityEngine;

/// <summary>
/// Keeps this object at a fixed offset from a target transform while running, as a falling
/// stone's trigger follows the stone until it lands.
/// </summary>
public class RelateFollowCtrl : MonoBehaviour {
	private Transform target;
	private Vector3 offset;
	public bool running;

	public void Init(Transform target, Vector3 offset) {
		this.target = target;
		this.offset = offset;
		running = true;
		Follow();
	}

	void LateUpdate() {
		if (running) {
			Follow();
		}
	}

	private void Follow() {
		if (target != null) {
			transform.position = target.position + offset;
		}
	}
}
