/*
 * Pans a camera rig by single-finger drags delivered as POINTER_INFO events. The first drag event
 * only records the start. Each later event projects the old and new screen points to world space
 * and smooth-damps the camera's parent the opposite way on x and z, with optional clamping.
 * OnEnable and OnDisable toggle running. Each drag also records a path that Update draws as debug
 * lines.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drag camera ctrl.
/// </summary>
public class DragCameraCtrl : MonoBehaviour {
	public float dragSmoothTime = 1.5f;
	public float dragEpsilon = 0.5f;
	
	//World boundaries this CameraController should follow
	public Vector3 dragBoundaryMin;
	public Vector3 dragBoundaryMax;
	
	public bool constrainDragArea;
	
	private Vector3 lastPos;
	private Vector3 cameraVelocity;
	
	public bool running;
	
	// dragging
	private bool isDraging;
	
	void OnEnable(){
		running = true;
	}
	
	void OnDisable(){
		running = false;
	}
	
	private List<Vector3> points = new List<Vector3>();
	
	#region drag func.
	public void OnDrag(POINTER_INFO ptr){
		if(!running){
			return ;
		}
		
		//单手拖
		if (Input.touchCount!=1){
			isDraging = false;
			return;
		}
		
		switch(ptr.evt){
		case POINTER_INFO.INPUT_EVENT.NO_CHANGE:
		case POINTER_INFO.INPUT_EVENT.DRAG:
			DragCamera(ref ptr);
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			isDraging = false;
			break;
		}
	}
	
	private void DragCamera(ref POINTER_INFO ptr){
		if(!isDraging){
			// This first event only anchors lastPos and begins a new debug path; nothing moves
			// yet.
			lastPos = ptr.devicePos;
			isDraging = true;
			
			points = new List<Vector3>();
			points.Add(new Vector3(transform.parent.position.x,0,transform.parent.position.z));
			
			return;
		}
		
		Vector3 hitPoint = ptr.devicePos;
		
		// Both points are projected at the same depth of 70, so their difference is the drag
		// distance in world units at that plane.
		Vector3 newHit = camera.ScreenToWorldPoint (new Vector3(hitPoint.x,hitPoint.y,70));
		Vector3 oldHit =  camera.ScreenToWorldPoint (new Vector3(lastPos.x,lastPos.y,70));						
		Vector3 offset = newHit-oldHit;
		offset *= 20;
		
		Transform lookLookAt = camera.transform.parent;
		
		Vector3 targetPos = lookLookAt.localPosition;
		
		// Subtracting the offset moves the rig against the finger so the scene follows it.
		// cameraVelocity carries over between events, and a smooth time of 1.5 covers only part of
		// the distance per event.
		targetPos.x = Mathf.SmoothDamp (targetPos.x,targetPos.x-offset.x,ref cameraVelocity.x,dragSmoothTime);
		targetPos.z = Mathf.SmoothDamp (targetPos.z,targetPos.z-offset.z,ref cameraVelocity.z,dragSmoothTime);
		
		if(constrainDragArea) {
			targetPos.x = Mathf.Clamp (targetPos.x,dragBoundaryMin.x,dragBoundaryMax.x);
			// Drags never change y, but clamping still forces it inside the bounds.
			targetPos.y = Mathf.Clamp (targetPos.y,dragBoundaryMin.y,dragBoundaryMax.y);
			targetPos.z = Mathf.Clamp (targetPos.z,dragBoundaryMin.z,dragBoundaryMax.z);
		}
		
		lookLookAt.localPosition = targetPos;
		
		lastPos = hitPoint;
		
		points.Add(new Vector3(lookLookAt.position.x,0,lookLookAt.position.z));
	}
	#endregion
	
	#region debug
	void Update(){
		for(int i=1;i<points.Count;i++){
			Color color = Color.white;
			// Segments alternate white and red so consecutive drag steps can be told apart.
			if(i%2==0)
			{
				color = Color.red;
			}
			
			Debug.DrawLine(points[i-1],points[i],color);
		}
	}
	#endregion
}
