using UnityEngine;

/// <summary>
/// Zooms the camera it sits on along its view direction with a two-finger pinch: spreading the
/// fingers moves it in, up to maxPinchDist units from where Init found it, and closing them moves
/// it back out, never behind that place.
/// </summary>
public class PinchCamera : MonoBehaviour {
	public float maxPinchDist = 30f;
	/// <summary>
	/// World units moved per screen pixel the finger distance changes.
	/// </summary>
	public float pinchSpeed = 0.05f;

	private Vector3 startPosition;
	private float pinchDist;
	private float lastTouchDist = -1f;
	private bool running;

	public float PinchDist {
		get { return pinchDist; }
	}

	public void Init() {
		startPosition = transform.localPosition;
		pinchDist = 0f;
		lastTouchDist = -1f;
		running = true;
	}

	public void resetPostitoin() {
		transform.localPosition = startPosition;
		pinchDist = 0f;
		lastTouchDist = -1f;
	}

	void Update() {
		if (!running || Input.touchCount != 2) {
			lastTouchDist = -1f;
			return;
		}
		float touchDist = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
		if (lastTouchDist >= 0f) {
			pinchDist = Mathf.Clamp(pinchDist + (touchDist - lastTouchDist) * pinchSpeed, 0f, maxPinchDist);
			transform.localPosition = startPosition + transform.localRotation * Vector3.forward * pinchDist;
		}
		lastTouchDist = touchDist;
	}
}
