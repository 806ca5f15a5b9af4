/*
 * Keeps a UI element over a world point: it projects followPivot plus posDelta through the tagged
 * scene camera to screen space, then back through the UI camera, and keeps its own z.
 */
using UnityEngine;


public class BillboardCtrl : MonoBehaviour
{
	public Camera camera;
	public Camera uiCamera;
	
	public Transform followPivot;
	public bool running = false;
	public Vector3 posDelta = Vector3.zero;
	
	private void OnEnable ()
	{
		// If several cameras share a tag, the last one found wins.
		foreach(Camera go in Camera.allCameras) {
			if(go.tag.Equals(Const.CAMERA_TAG)) {
				camera = go;
			}else if(go.tag.Equals(Const.UICAMERA_TAG)) {
				uiCamera = go;
			}
		}
	}
	
	public void Init (Transform follow, Vector3 delta) {
		followPivot = follow;
		posDelta = delta;
		running = true;
		CalculateTranform();
	}
	
	private void Update()
	{
		if(!running) return;
		
		if(followPivot == null) {
			Debug.LogWarning("billboard parent null but running " + gameObject.name);
			return;
		}
		
		CalculateTranform();
	}
	//----------
	private void CalculateTranform() {
		Vector3 pos = camera.WorldToScreenPoint(followPivot.TransformPoint(posDelta));
		Vector3 pos2 = uiCamera.ScreenToWorldPoint(pos);
		transform.position = new Vector3(pos2.x, pos2.y, transform.position.z);
	}
}
