using UnityEngine;

/// <summary>
/// Moves a remote unit smoothly to each transform received for it: from where it stands to the
/// new place over the time that passed since the previous one (at most maxDuration), so it
/// arrives about when the next one comes in.
/// </summary>
public class TransformInterpolation : MonoBehaviour {
	public float maxDuration = 1f;

	private Vector3 fromPosition;
	private Vector3 toPosition;
	private Quaternion fromRotation;
	private Quaternion toRotation;
	private float lastReceiveTime = -1f;
	private float duration;
	private float elapsed;
	private bool moving;

	public void ReceivedTransform(NetTransform ntransform) {
		fromPosition = transform.position;
		fromRotation = transform.rotation;
		toPosition = ntransform.Position;
		toRotation = Quaternion.Euler(ntransform.AngleRotation);
		duration = lastReceiveTime < 0f ? 0f : Mathf.Min(Time.time - lastReceiveTime, maxDuration);
		lastReceiveTime = Time.time;
		elapsed = 0f;
		moving = true;
	}

	void Update() {
		if (!moving) {
			return;
		}
		elapsed += Time.deltaTime;
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		transform.position = Vector3.Lerp(fromPosition, toPosition, t);
		transform.rotation = Quaternion.Slerp(fromRotation, toRotation, t);
		moving = t < 1f;
	}
}
