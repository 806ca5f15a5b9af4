/*
 * Flies a bird along a smoothed random path at a fixed height. CalcFlyPoints starts from the
 * current position, adds 15 to 19 random points inside a circle of radius around offset, smooths
 * them and flattens them to the bird's height. Update steers the CharacterController toward
 * points[index] at 1.5 units per second. It advances the index within 0.1 units and builds a new
 * path when the list runs out. Random rolls each frame pick the idle animation and play a tweet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class BirdFlyCtrl : MonoBehaviour {
	private int index=0;//index of current point
	public Vector2 offset;
	private List<Vector3> points=new List<Vector3>();//keep postion infor
	public float radius=30f;
	private CharacterController character;
	private Animation ani;
	private bool inited=false;
	/// <summary>
	/// The same smoother is reused for every path; MaxPoint is set again each time.
	/// </summary>
	private PathSmooth pathSmooth=new PathSmooth();
	// Use this for initialization
	void Start () {
		character=this.GetComponent<CharacterController>();
		ani=this.transform.Find("thebird1").animation;
		CalcFlyPoints();
		
		inited=true;
	}
	
	// Update is called once per frame
	void Update () {
		// Update does nothing until Start has built the first path, because points must not be
		// empty when indexed.
		if(!inited){
			return;
		}
		
		float dis=Vector3.Distance(this.transform.position,this.points[this.index]);
		
		if(dis < 0.1f){
			this.index ++;
			// At the end of the path a new one is built from the current position, and this frame
			// skips movement.
			if(this.index >= this.points.Count){
				CalcFlyPoints();
				return;
			}
		}
		
		
		// bird animation
		int random1 = UnityEngine.Random.Range(1,1000);
		if (random1<=2)
		{
			if (!ani.IsPlaying("idle0"))
			{
				ani.CrossFade("idle0");
			}
		}else{
			if (!ani.IsPlaying("idle0")){
				ani.CrossFade("idle");
			}
		}
		
		Vector3 v=this.points[this.index]-this.transform.position;
		v=v.normalized;
		
		character.Move(v * Time.deltaTime * 1.5f);
		
		Vector3 velocity=this.character.velocity;
		velocity.y=0;
		// Heading comes from horizontal velocity only. The threshold skips normalizing a near-zero
		// vector when the bird is blocked.
		if(velocity.sqrMagnitude > 0.001f ){
			this.transform.forward=velocity.normalized;
		}
		//做个随机数
		int random=UnityEngine.Random.Range(1,3000);
		if( random <=2 && !audio.isPlaying){
			//bird sound
			SoundManager.Instance.PlayBirdTweet(audio);
		}
	}
	//get new position
	private void CalcFlyPoints(){
		this.ResetPoints();
		List<Vector3> tmpPoints=new List<Vector3>();
		tmpPoints.Add(transform.position);	
		int totalCount=UnityEngine.Random.Range(15,20);
		for(int i=0;i < totalCount ; i ++){
			tmpPoints.Add(this.GenPoint());
		}
		// The smoothing cap scales with the point count; for example, 17 random points give
		// MaxPoint 510.
		pathSmooth.MaxPoint=totalCount*30;
		List<Vector3> tmp= pathSmooth.SmoothPoint(tmpPoints);
		for(int j=0; j < tmp.Count;j ++){
			Vector3 tp=tmp[j];
			tp.y=transform.position.y;
			this.points.Add(tp);
		}
	}
	
	private void ResetPoints(){
		this.index=0;
		this.points.Clear();
	}
	//get a random point in circular plane
	private Vector3 GenPoint(){
		// Offset is the world X/Z centre: offset.y maps to z. For example, radius 30 and offset
		// (5,10) give points within 30 units of x=5, z=10.
		Vector2 v=UnityEngine.Random.insideUnitCircle *  this.radius+this.offset;
		return new Vector3(v.x , this.transform.position.y,v.y);
	}
	//show current position
	private void DebugPath(){
		for(int i=1 ;i < this.points.Count; i ++){
			Color color=Color.red;
			if(i % 2 == 0){
				color=Color.white;
			}
			Debug.DrawLine(this.points[i-1],this.points[i],color);
		}
	}
	
}
