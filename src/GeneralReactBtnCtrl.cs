using System;
using UnityEngine;

public class GeneralReactBtnCtrl : MonoBehaviour {
	public UIProgressBar progressBar;
	public PackedSprite grFull;
	
	public UIButton btn;
	
	// flag
	public bool inited;
	
	public GeneralReact gr;
	
	private double clientTime;
	public double startTime = -1;
	public double endTime = -1;
	// Use this for initialization
	void Start () {
		SetBtnState(false);
		
		// Placeholder times give a 20-second countdown: progress starts at 0 and fills once 20
		// seconds have passed.
		startTime = 10;
		clientTime = 10;
		endTime = 30; 
		inited = true;
	}
	
	public void Init(GeneralReact gr){
		
		this.gr = gr;
		SetBtnState(true);
	}
	
	// Update is called once per frame
	void Update () {
		if(inited){
			clientTime += Time.deltaTime;
			double curserTime = clientTime - startTime;
			if(curserTime < 0) curserTime = 0;
			
			// The ratio is elapsed time over (end - start); a cooldown already over counts as done.
			double span = endTime - startTime;
			double ratio = span > 0.0 ? curserTime / span : 1.0;
			progressBar.Value= Convert.ToSingle(ratio);
			if(ratio >=1){
				inited = false;
				fireTimeEnd();
			}
		}
	}
	
	private void fireTimeEnd(){
		Debug.Log("get it");
		
		SetBtnState(true);
		
	}
	
	public void InitTimer(double cdEndTime){
		
		startTime = UserManager.curTime;
		clientTime = startTime;
		endTime = cdEndTime;
		inited = true;
	}
	
	public void SetBtnState(bool enable){
		btn.controlIsEnabled = enable;
		
		// The progress bar shows only while the button is disabled.
		progressBar.gameObject.SetActiveRecursively(!enable);
	}
}
