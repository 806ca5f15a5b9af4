using UnityEngine;

/// <summary>
/// While enabled, hands this unit's transform to the battle manager every sendInterval seconds,
/// when it has moved or turned since the last time; the manager sends it with the next sync.
/// Units this client controls have it enabled.
/// </summary>
public class TransformSender : MonoBehaviour {
	public float sendInterval = 0.2f;

	private PVPUnitCtrl ctrl;
	private float nextSendTime;
	private bool sent;
	private Vector3 lastPosition;
	private Quaternion lastRotation;

	void Awake() {
		ctrl = GetComponent<PVPUnitCtrl>();
	}

	void OnEnable() {
		sent = false;
		nextSendTime = 0f;
	}

	void Update() {
		if (Time.time < nextSendTime) {
			return;
		}
		nextSendTime = Time.time + sendInterval;
		if (sent && (transform.position - lastPosition).sqrMagnitude < 0.0001f
			&& Quaternion.Angle(transform.rotation, lastRotation) < 0.1f) {
			return;
		}
		sent = true;
		lastPosition = transform.position;
		lastRotation = transform.rotation;
		ctrl.battleManager.SendTransform(ctrl.unitInfo.id, NetTransform.FromTransform(transform));
	}
}
