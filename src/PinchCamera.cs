using UnityEngine;

/// <summary>
/// Two-finger pinch zoom of the scene camera (DragCameraCtrl drags with one finger). Init, called
/// once a scene's camera intro is over, takes the camera's place as home and starts the zoom:
/// fingers moving apart bring the camera forward along its view, at most maxZoom in front of
/// home, and closing them takes it back, at most -minZoom behind home. resetPostitoin puts it home.
/// </summary>
public class PinchCamera : MonoBehaviour {
	public float zoomSpeed = 0.05f;
	public float minZoom = -10f;
	public float maxZoom = 10f;

	private bool inited;
	private Vector3 homePosition;
	private float zoom;
	private float lastTouchDist = -1f;

	public void Init() {
		homePosition = transform.position;
		zoom = 0f;
		lastTouchDist = -1f;
		inited = true;
	}

	public void resetPostitoin() {
		if (!inited) {
			return;
		}
		transform.position = homePosition;
		zoom = 0f;
	}

	void Update() {
		if (!inited || Input.touchCount != 2) {
			lastTouchDist = -1f;
			return;
		}
		float dist = (Input.touches[0].position - Input.touches[1].position).magnitude;
		if (lastTouchDist >= 0f) {
			float newZoom = Mathf.Clamp(zoom + (dist - lastTouchDist) * zoomSpeed, minZoom, maxZoom);
			transform.position += transform.forward * (newZoom - zoom);
			zoom = newZoom;
		}
		lastTouchDist = dist;
	}
}
