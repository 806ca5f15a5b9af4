/*
 * Burning area: Init starts a timer and Update stops it once duration has passed. While it runs,
 * each army or enemy unit that stays inside the trigger takes damage each time its accumulated
 * stay time passes damageTime. Stopping turns off the child particle emitters and destroys the
 * object three seconds later.
 */
using UnityEngine;
using SelveLix.Data;
using System.Collections.Generic;

public class BattleFireCtrl : MonoBehaviour {

	public float duration=2f;
	private int damage=100;
	private float fireTime;
	private float damageTime=2f;
	/// <summary>
	/// Seconds each unit has spent inside since its last hit; the entry is removed when the unit
	/// leaves, so re-entering restarts the count from zero.
	/// </summary>
	private Dictionary<PVEUnitCtrl,float> enterTimes=new Dictionary<PVEUnitCtrl,float>();
	private bool running;

	public void Init(float dur,int dmg){
		duration=dur;
		// A non-positive dmg keeps the previous damage, 100 unless changed.
		if (dmg>0){
			damage=dmg;
		}
		fireTime=0f;
		running=true;
	}
	void Update () {
		if (!running){
			return;
		}
		fireTime+=Time.deltaTime;
		if(fireTime>duration){
			OnOutFire();
		}
	}
	public void OnOutFire(){
		running=false;
		ParticleEmitter[] pcs= this.GetComponentsInChildren<ParticleEmitter>();
		foreach (ParticleEmitter pc in pcs)
		{
			pc.emit=false;	
		}	
		GameObject.Destroy(this.gameObject,3f);
	}

	void OnTriggerExit(Collider other) {
       if (other.gameObject.layer != BattleLayer.ArmyLayer && other.gameObject.layer != BattleLayer.EnemyLayer)
            return;
		PVEUnitCtrl unit= other.GetComponent<PVEUnitCtrl>();
		enterTimes.Remove(unit);
	}
	
	void OnTriggerStay(Collider other) {
		if (!running) return;
       if (other.gameObject.layer != BattleLayer.ArmyLayer && other.gameObject.layer != BattleLayer.EnemyLayer)
            return;
		
		PVEUnitCtrl unit= other.GetComponent<PVEUnitCtrl>();
		// The first stay frame only records zero; with damageTime 2 a hit lands once the sum
		// exceeds 2 seconds, and then the count restarts at 0.
		if (enterTimes.ContainsKey(unit)){
			enterTimes[unit]+=Time.deltaTime;
			if (enterTimes[unit]>this.damageTime){
				enterTimes[unit]=0;
				unit.OnDamage(null,damage);
			}
		}else{
			enterTimes[unit]=0;
		}
	}
}
