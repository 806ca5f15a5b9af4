/*
 * Controls a stone sling unit. It places the unit from its network transform, creates its life
 * bar, and switches components between local control, remote mirroring and local AI, depending on
 * ownership and battle state. While the battle runs, an own unit enables the sling behavior and
 * the transform sender. A remote unit owned by a JOIN player is mirrored through the receiver and
 * interpolation, and one owned by a LEFT player is driven locally. Damage adds hate, spreads group
 * hate, lowers health and then either plays death effects or shows a floating damage number.
 */
using UnityEngine;
using System.Collections;

public class PVPStoneSlingCtrl : PVPHateBaseUnitCtrl 
{
	public Transform body;
	private Animation ani;
	private bool playRotateAudio;
	private LifeBarCtrl lifeCtrl;
	public float rotateSpeed = 4.5f;
	
	public override void OnInit()
	{
		base.OnInit();
		// FaceIt and AimingAt turn and measure this child rather than the unit root, so the prefab
		// needs a child named "body".
		body = transform.FindChild("body");
		
		ani = GetComponentInChildren<Animation>();
		
		transform.position = unitInfo.netTrans.Position;
		transform.localEulerAngles = unitInfo.netTrans.AngleRotation;
		
		// The life bar is a separate object that follows the unit 2.5 units above it through
		// BillboardCtrl, which is why it is hidden on its own at death.
		GameObject lifeObj = Instantiate(battleManager.GetLifebarPrefab(unitInfo)) as GameObject;
		lifeCtrl = lifeObj.GetComponent<LifeBarCtrl>();
		lifeCtrl.Init(unitInfo.name, unitInfo.prototypeId, unitInfo.owner.Camp);
		lifeCtrl.SetHealth(health);
		lifeCtrl.GetComponent<BillboardCtrl>().Init(this.transform, new Vector3(0, 2.5f, 0));
	}
	
	public override void OnBattleChanged() 
	{
		base.OnBattleChanged();
		if(battleManager.state == BattleManager.State.Running) 
		{
			SetupBehavior();
		}	
		else if(battleManager.state == BattleManager.State.Finished) 
		{
			OnFinished();
		}
	}
	
	public override void OnCtrlModeChanged()
	{
		// Own units are configured in SetupBehavior instead; an owner state other than JOIN or
		// LEFT leaves all components as they are.
		if(unitInfo.owner.Self) return;
			
		if(unitInfo.owner.state == BattlePlayer.JOIN) 
		{
			gameObject.name = "remote sling " + unitInfo.name;
			GetComponent<PVPStoneSlingBehavior>().enabled = false;
			GetComponent<TransformSender>().enabled = false;
			GetComponent<TransformReceiver>().enabled = true;
			GetComponent<TransformInterpolation>().enabled = true;
		}
		
		if(unitInfo.owner.state == BattlePlayer.LEFT) 
		{
			gameObject.name = "remote sling ai " + unitInfo.name;
			GetComponent<PVPStoneSlingBehavior>().enabled = true;
			GetComponent<TransformSender>().enabled = true;
			GetComponent<TransformReceiver>().enabled = false;
			GetComponent<TransformInterpolation>().enabled = false;
		}
	}
	
	public override void Fire(PVPUnitCtrl target)
	{
		ani.CrossFade("attack");
		SoundManager.Instance.PlayAttack(audio, unitInfo.prototypeId, unitInfo.model);
		
		// Whichever component implements PVPSimpleWeapon handles the firing delay, damage
		// reporting and effects.
		PVPSimpleWeapon simpleWeapon = GetComponent(typeof(PVPSimpleWeapon)) as PVPSimpleWeapon;
		simpleWeapon.Fire(target);
	}
	
	public override void OnDamage(PVPUnitCtrl killer, int damage, long armyId, int remain) 
	{
		// Hits after death are ignored, so the death effects play only once.
		if(Dead) return;
		
		AddHateTarget(killer, damage);
		ApplyHateRela(killer, damage);
		PVPStoneSlingBehavior ssb = GetComponent<PVPStoneSlingBehavior>();
		// Broadcasts a hate value of 1 for the attacker to units in the same policy hate group;
		// this is skipped when there is no behavior, no policy or no subscriber.
		if(ssb != null && ssb.policy != null && OnGroupHateChanged != null) {
			OnGroupHateChanged(this, killer, ssb.policy.hateGroup, 1);
		}
		
		int newHealth = health - damage;
		// Health is clamped at 0, and the Health setter marks the unit dead at 0 or below: health
		// 30 and damage 50 gives 0, which means dead.
		SetHealth(Mathf.Max(0, newHealth));
		
		if(Dead) 
		{
			GameObject diePrefab = battleManager.LoadUnitDiePrefab(unitInfo, unitInfo.owner.Self);
			GameObject clone = (GameObject)Instantiate(diePrefab, transform.position, transform.rotation);
			Destroy(clone, 5f);
			
			SoundManager.Instance.PlayUnitDead(unitInfo.model, Vector3.zero);
			
			lifeCtrl.gameObject.SetActiveRecursively(false);
			gameObject.SetActiveRecursively(false);
		}
		else 
		{
			// fly tip
			GameObject fly = Instantiate(battleManager.flyPickupPrefab[1]) as GameObject;
			fly.transform.position = transform.position;
			FlyPickupTipCtrl tip = fly.GetComponent<FlyPickupTipCtrl>();
			tip.showTime = 3;
			tip.speed = 2;
			tip.Init(string.Format("-{0}", damage));
		}
	}
	
	public override void SetHealth(int newHealth)
	{
		Health = newHealth;
		lifeCtrl.SetHealth(health);
	}
	
	public override void FaceIt(Quaternion targetRotation)
	{
		// Slerp covers a fixed fraction of the remaining angle each frame: at 60 fps that is 4.5 /
		// 60, about 7.5%, so the turn slows as it closes in.
		body.rotation = Quaternion.Slerp(body.rotation, targetRotation, Time.deltaTime * rotateSpeed);
		// The flag limits the rotate sound to one play per 2-second window while the body is still
		// more than 1 degree off.
		if(Quaternion.Angle(body.rotation, targetRotation)>1f && !playRotateAudio) 
		{
			playRotateAudio = true;
			StartCoroutine(PlayRotateAudio());
		}
	}
	
	public override bool AimingAt(PVPUnitCtrl target)
	{
		Vector3 dir = target.transform.position - transform.position;
		dir.y = 0;
		
		// Only the horizontal direction to the target is compared with the body's forward;
		// anything within 45 degrees counts as aimed.
		return Vector3.Angle(body.transform.forward, dir)<45f;
	}
	
	IEnumerator PlayRotateAudio() 
	{
		SoundManager.Instance.PlaySlingRotate(audio);
		yield return new WaitForSeconds(2);
		playRotateAudio = false;
	}
	
	void SetupBehavior()
	{
		if(unitInfo.owner.Self) 
		{
			gameObject.layer = BattleLayer.ArmyLayer;
			gameObject.name = "self sling " + unitInfo.name;
			GetComponent<TransformSender>().enabled = true;
			GetComponent<PVPStoneSlingBehavior>().enabled = true;
		}
		else 
		{
			gameObject.layer = BattleLayer.EnemyLayer;
			OnCtrlModeChanged();
		}
	}
	
	void OnFinished()
	{
		// Stops the AI, the sending, the receiving and the interpolation together, whoever the
		// owner is.
		GetComponent<PVPStoneSlingBehavior>().enabled = false;
		GetComponent<TransformSender>().enabled = false;
		GetComponent<TransformReceiver>().enabled = false;
		GetComponent<TransformInterpolation>().enabled = false;
	}
}
