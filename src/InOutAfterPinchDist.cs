using UnityEngine;

/// <summary>
/// An InOutCtrl that follows the pinch camera: once the pinch distance changes, it comes in when
/// the camera is pinched in at least inDist and goes out otherwise. Until then SetState holds.
/// </summary>
public class InOutAfterPinchDist : InOutCtrl {
	public float inDist = 10f;

	private PinchCamera pinchCamera;
	private float lastDist = -1f;

	protected override void Update() {
		if (pinchCamera == null) {
			pinchCamera = FindObjectOfType(typeof(PinchCamera)) as PinchCamera;
		}
		if (pinchCamera != null && pinchCamera.PinchDist != lastDist) {
			if (lastDist >= 0f) {
				SetState(pinchCamera.PinchDist >= inDist);
			}
			lastDist = pinchCamera.PinchDist;
		}
		base.Update();
	}
}
