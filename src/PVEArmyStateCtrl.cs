/*
 * Controls one army unit on the PVE map, made of several ArmyPivotCtrl soldier models. Init places
 * the unit and turns its pivots from the network transform, and records the starting count. For
 * owners not marked Self, it swaps in other textures, using a separate path when prototypeId is
 * 10. RecoverLife restores part of the lost count and shows or hides pivots to match. LateUpdate
 * keeps the unit at y = 0.
 */
using UnityEngine;
using System;
using System.Collections;

public class PVEArmyStateCtrl : PVEUnitCtrlBase
{
	public int oriNum;
	
	public bool running;

	private CharacterController character;
	
	private SpriteText lifebar;
	
	void Awake(){
		base.Awake();
		this.character = GetComponent<CharacterController>();
	}
	
	void Start ()
	{
		this.InitPivotAnim();	
	}
	
	private void InitPivotAnim(){
		foreach(ArmyPivotCtrl ctrl in this.armyPivots){
			ctrl.animation.wrapMode=WrapMode.Loop;
			// Idle and move loop on layer -1, while attack plays once on layer 10. An attack
			// therefore overrides them, and they resume when it ends.
			ctrl.animation["idle"].layer=-1;
			ctrl.animation["move"].layer=-1;
			ctrl.animation["attack"].layer=10;
			ctrl.animation["attack"].wrapMode=WrapMode.Once;
			ctrl.animation.Stop();
			ctrl.animation.Play("idle");
		}
	}
	
	public override void Init (PVEArmy army)
	{
		this.armyInfo = army;
		// oriNum is the full strength that RecoverLife heals toward and measures losses against.
		this.oriNum = this.armyInfo.count;
		this.transform.position = this.armyInfo.netTrans.Position;
		foreach (ArmyPivotCtrl ctrl in this.armyPivots) {
			ctrl.transform.localEulerAngles = this.armyInfo.netTrans.AngleRotation;
		}
		if(!this.armyInfo.owner.Self){
			if (this.armyInfo.prototypeId == 10) {
				foreach (Transform child in this.centerPivot.transform) {
					if (child.name.StartsWith ("npc")) {
						for (int i = 0; i < child.renderer.materials.Length; i++) {
							// The texture name joins prototypeId, the general's typeId and the
							// material index as digits; for example, 10, 3 and 0 give vipnpc_1030.
							string typeId = this.armyInfo.prototypeId + "" + this.armyInfo.owner.general.AttData.typeId + "" + i;
							Texture tu = Resources.Load ("pvp/p2new/vipnpc_" + typeId) as Texture;
							child.renderer.materials [i].mainTexture = tu;
						}
					}
				}

			} else {
				Texture tu = Resources.Load ("pvp/npc_blue_" + this.armyInfo.prototypeId) as Texture;
				foreach (ArmyPivotCtrl ctrl in this.armyPivots) {
					ctrl.ChangeColor (tu);
				}
				Renderer[] mts = transform.Find ("qj").GetComponentsInChildren<Renderer> (true);
				foreach (Renderer mt in mts) {
					if (mt.material.name.StartsWith ("qj")) {					
						mt.material.mainTexture = Resources.Load ("pvp/npc_flag/qj_" + this.armyInfo.prototypeId) as Texture;
						
					}
				}
			}
		}
	}

	public override IEnumerator OnHit (long killer)
	{
		yield return new WaitForSeconds (1);
	}

	public override IEnumerator OnDie (long killer)
	{
		yield return new WaitForSeconds (1);
	}
	
	public int RecoverLife(float recoverPer){
		int diff= this.oriNum - this.armyInfo.count;
		// Heals a fraction of the losses. With oriNum 100, count 40 and recoverPer 0.5, diff is
		// 60, so 30 are restored and the count becomes 70.
		int recoverNum = Mathf.FloorToInt(diff * recoverPer);
		recoverNum = Mathf.Min(diff,recoverNum);
		this.armyInfo.count = Mathf.Min(oriNum, recoverNum + this.armyInfo.count);						
		// Each pivot stands for 20% of full strength. With 70 of 100 left, (30/100)/0.2 = 1.5
		// floors to 1, so pivots with Id 1 or lower are hidden and higher Ids are shown.
		float countDiff = (float)(oriNum - this.armyInfo.count) / oriNum / 0.2f;
		int dieCount = Mathf.FloorToInt (countDiff);
		foreach (ArmyPivotCtrl ctrl in this.armyPivots) {
			if (ctrl.Id <= dieCount&&ctrl.gameObject.active) {
				this.PivotDie (ctrl);
			}
			if(ctrl.Id > dieCount&&!ctrl.gameObject.active){
				ctrl.gameObject.SetActiveRecursively(true);
			}
		}

		if (this.lifebar != null) {
			this.lifebar.Text = Convert.ToString(this.armyInfo.count);
		}
		// Returns the amount actually restored, which never exceeds the losses.
		return recoverNum;							
	}
	
	public void Rotate (Vector3 dir, float angle)
	{
		foreach (ArmyPivotCtrl ctrl in this.armyPivots) {
			ctrl.transform.Rotate(Vector3.up,angle);
		}
	}
	
	public void TurnTowards (Vector3 moveDirection)
	{
		Vector3 dir=this.character.velocity;
		dir.y=0;
		// Pivots face along the horizontal velocity. Below a speed of 0.1, they keep their current
		// facing.
		if (dir.magnitude > 0.1f) {
			foreach (ArmyPivotCtrl ctrl in this.armyPivots) {
				ctrl.transform.forward = dir.normalized;
			}
		}
	}

	public void ShowRing (bool show)
	{
		foreach (ArmyPivotCtrl ctrl in this.armyPivots) {
			ctrl.ShowRing(show);
		}
	}
	
	private void PivotDie (ArmyPivotCtrl ctrl)
	{
		// Hides the pivot and its children. RecoverLife calls this for pivots whose Id falls
		// within the lost share.
		ctrl.gameObject.SetActiveRecursively(false);
		int typeId= this.armyInfo.prototypeId;
		if (this.armyInfo.prototypeId == 10) {
			typeId = Convert.ToInt32 (this.armyInfo.prototypeId + "" + this.armyInfo.owner.general.AttData.typeId);
		}
		if(!this.armyInfo.owner.Self){
			if (this.armyInfo.prototypeId == 10) {
				foreach (Transform child in this.centerPivot.transform) {
					if (child.name.StartsWith ("npc")) {
						for (int i = 0; i < child.renderer.materials.Length; i++) {
							string ty = this.armyInfo.prototypeId + "" + this.armyInfo.owner.general.AttData.typeId + "" + i;
							Texture tu = Resources.Load ("pvp/p2new/vipnpc_" + ty) as Texture;
							child.renderer.materials [i].mainTexture = tu;
						}
					}
				}
			} else {
				Texture tu = Resources.Load ("pvp/npc_blue_" + this.armyInfo.prototypeId) as Texture;
			}
		}
	}

	void LateUpdate ()
	{
		// Runs after movement each frame and pins the unit to y = 0, keeping x and z.
		this.transform.position = new Vector3(this.transform.position.x,0,this.transform.position.z);
	}


}
