/*
 * Pans the camera rig over the ground plane from the Horizontal and Vertical input axes, at 10
 * units per second.
 */
using UnityEngine;

public class AxisMove : MonoBehaviour
{
	public Camera mainCam;

	public UnityEngine.Transform camPivot;

	public Quaternion screenRotate;

	private void Awake()
	{
		this.mainCam = GameObject.FindWithTag(Const.CAMERA_TAG).GetComponent<Camera>();
		// The pivot that moves is the camera's grandparent, so the tagged camera must sit two
		// levels below it.
		this.camPivot = this.mainCam.transform.parent.parent;
	}

	private void OnEnable()
	{
		// Only the camera's yaw is kept, so the directions stay horizontal; they are refreshed
		// only when the component is enabled again.
		this.screenRotate = Quaternion.Euler(0f, this.mainCam.transform.eulerAngles.y, 0f);
	}

	private void Update()
	{
		Vector3 forward = this.screenRotate * Vector3.forward;
		Vector3 right = this.screenRotate * Vector3.right;
		Vector3 move = Input.GetAxis("Horizontal") * right + Input.GetAxis("Vertical") * forward;
		this.camPivot.Translate(move * 10f * Time.deltaTime);
	}
}
