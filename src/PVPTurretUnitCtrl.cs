/*
 * Unit controller for a turret. It positions the turret from network data, creates its life bar,
 * toggles PVPTurretBehavior by ownership and battle state, forwards Fire to the weapon component
 * and handles damage. An own turret always runs the behavior while the battle runs. A remote
 * turret runs it only while its owner's state is LEFT. The behavior is disabled when the battle
 * finishes.
 */
using UnityEngine;

public class PVPTurretUnitCtrl : PVPHateBaseUnitCtrl 
{
	LifeBarCtrl lifeCtrl;
	
	public override void OnInit()
	{
		base.OnInit();

		transform.position = unitInfo.netTrans.Position;
		transform.localEulerAngles = unitInfo.netTrans.AngleRotation;
		
		// The life bar is a separate object positioned by BillboardCtrl 2.5 units above the
		// turret, so it has to be hidden separately when the turret dies.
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
		if(unitInfo.owner.Self) return;
		
		if(unitInfo.owner.state == BattlePlayer.JOIN) 
		{
			gameObject.name = "remote turret " + unitInfo.name;
			// A joined remote owner drives this turret, so the local AI stays off.
			GetComponent<PVPTurretBehavior>().enabled = false;
		}
		
		if(unitInfo.owner.state == BattlePlayer.LEFT) 
		{
			gameObject.name = "remote turret ai " + unitInfo.name;
			// For a LEFT owner the local AI takes over, and its shots are reported under the
			// ownership rule the weapons use.
			GetComponent<PVPTurretBehavior>().enabled = true;
		}
	}
	
	public override void Fire(PVPUnitCtrl target)
	{
		// The turret has no attack animation; it plays the sound and then lets the weapon
		// component handle the delay and damage.
		SoundManager.Instance.PlayAttack(audio, unitInfo.prototypeId, unitInfo.model);
		
		PVPSimpleWeapon simpleWeapon = GetComponent(typeof(PVPSimpleWeapon)) as PVPSimpleWeapon;
		simpleWeapon.Fire(target);
	}
	
	public override void OnDamage(PVPUnitCtrl killer, int damage, long armyId, int remain) 
	{
		if(Dead) return;
		
		AddHateTarget(killer, damage);
		ApplyHateRela(killer, damage);
		PVPTurretBehavior tb = GetComponent<PVPTurretBehavior>();
		// Broadcasts a hate value of 1 against the attacker to units in the same hate group, and
		// only when the behavior and its policy exist.
		if(tb != null && tb.policy != null && OnGroupHateChanged != null) {
			OnGroupHateChanged(this, killer, tb.policy.hateGroup, 1);
		}
		
		int newHealth = health - damage;
		// Clamped at 0; the Health setter then sets Dead, for example 20 health minus 25 damage
		// gives 0 and dead.
		SetHealth(Mathf.Max(0, newHealth));
		
		if(Dead) 
		{
			GameObject diePrefab = battleManager.LoadUnitDiePrefab(unitInfo, unitInfo.owner.Self);
			GameObject clone = (GameObject)Instantiate(diePrefab, transform.position, transform.rotation);
			// The death effect removes itself after 5 seconds.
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
	
	void SetupBehavior()
	{
		if(unitInfo.owner.Self) 
		{
			gameObject.layer = BattleLayer.ArmyLayer;
			gameObject.name = "self turret " + unitInfo.name;
			GetComponent<PVPTurretBehavior>().enabled = true;
		}
		else 
		{
			gameObject.layer = BattleLayer.EnemyLayer;
			// Setting the enemy layer first keeps it in place whichever owner state
			// OnCtrlModeChanged then sees.
			OnCtrlModeChanged();
		}
	}
	
	void OnFinished()
	{
		GetComponent<PVPTurretBehavior>().enabled = false;
	}
}
