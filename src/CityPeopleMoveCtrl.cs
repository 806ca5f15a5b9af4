/*
 * Walks a character along a looping path. Start reads the path from the children of
 * movePathParent, and CalcMovePoints smooths it into points. Update steers the CharacterController
 * toward points[index] each frame, advances index on arrival and rebuilds the points after the
 * last one. The speed field both scales movement and picks the move or idle animation, and
 * subclasses act each frame through UpdatePerFrame.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class CityPeopleMoveCtrl : MonoBehaviour {

	#region property
	//当前路径点索引
	protected int index;
	protected CharacterController character;
	protected Animation ani;
	//初始化完成
	protected bool inited;
	//主摄像机
	protected Camera mainCamera;
	//ui摄像机
	protected Camera uiCamera;

	//路径点父节点
	public Transform movePathParent;
	//路径点集合
	protected List<Vector3> points=new List<Vector3>();
	//路径点集合
	protected List<Vector3> path=new List<Vector3>();
	//路径平滑
	protected PathSmooth pathSmooth = new PathSmooth();
	//移动速度
	protected int speed = 1;
	//最大路径点
	public int maxPathPoint = 8;
	#endregion
	#region callback Method
	protected virtual void Start(){
		character = GetComponent<CharacterController>();
		ani=transform.GetComponent<Animation>();
		// Children must be named by their index ("0", "1", ...), because each one is looked up by
		// that name in index order, not by its position among the children.
		for(int i=0,length=movePathParent.GetChildCount();i<length;i++){
			path.Add(movePathParent.transform.FindChild(""+i).position);
		}
		CalcMovePoints();
		inited=true;
	}
	
	protected virtual void Update(){
		if(!inited){
			return;
		}
		//计算与点距离
		float dis=Vector3.Distance(transform.position,points[index]);
		// Within 0.1 units the next point becomes the target. Past the last point the path is
		// rebuilt, index returns to 0 and this frame does no movement.
		if(dis<0.1f){
			index++;
			if(index>=points.Count){
				CalcMovePoints();
				return;
			}
		}

		if(speed == 1) {
			if(!ani.IsPlaying("move")){
				ani.CrossFade("move");
			}
		} else {
			if(!ani.IsPlaying("idle")){
				ani.CrossFade("idle");
			}
		}
		
		//计算方向
		Vector3 dir=points[index]-transform.position;
		dir = dir.normalized;
		//移动
		character.Move(dir*Time.deltaTime*0.6f*speed);
		
		//平滑转向,只是转身
		Vector3 velocity=character.velocity;
		velocity.y=0;
		// Facing follows the actual horizontal velocity. The threshold (a speed of about 0.03)
		// keeps the last heading while the walker stands still.
		if(velocity.sqrMagnitude>0.001f){
			transform.forward=velocity.normalized;
		}

		UpdatePerFrame();
	}

	public virtual void Init(object sender, ChangeUIEventArgs args){

	}

	public virtual void UpdatePerFrame(){
		
	}

	private void OnEnable() {
		foreach(Camera camera in Camera.allCameras) {
			if(camera.tag.Equals(Const.CAMERA_TAG)){
				mainCamera = camera;
			}else if(camera.tag.Equals(Const.UICAMERA_TAG)){
				uiCamera = camera;
			}
		}
	}

	#endregion
	#region method

	private void CalcMovePoints(){
		ResetPoints();
		pathSmooth.MaxPoint = maxPathPoint;
		List<Vector3> tmp=pathSmooth.SmoothPoint(path);
		for(int i=0;i<tmp.Count;i++){
			Vector3 fromPoint=tmp[i];
			// Each point is flattened to the walker's current height, so the 0.1 distance test in
			// Update compares at the character's own level.
			fromPoint.y = this.transform.position.y;
			points.Add(fromPoint);
		}
	}
	
	private void ResetPoints(){
		index=0;
		points.Clear();
	}
	
	protected virtual void DebugPath(){
		for(int i=1;i<points.Count;i++){
			Color c=Color.red;
			if(i%2==0){
				c=Color.white;
			}
			Debug.DrawLine(points[i-1],points[i],c);
		}
	}
	
	#endregion
}
