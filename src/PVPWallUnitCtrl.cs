/*
 * Unit controller for a wall, which has no weapon or AI behavior but takes part in hate. When the
 * battle starts running it sets its layer and name, loads its policy and registers itself as a
 * hate relation of units named by that policy. Damage adds hate and broadcasts group hate, then
 * either shows a floating damage number or plays the death sound and explosion and hides the wall
 * and its life bar.
 */
using UnityEngine;

public class PVPWallUnitCtrl : PVPHateBaseUnitCtrl 
{
	public GameObject dieExplosionPrefab;
	LifeBarCtrl lifeCtrl;
	public PVEAIPolicy policy;
	
	public override void OnInit()
	{
		base.OnInit();

		transform.position = unitInfo.netTrans.Position;
		transform.localEulerAngles = unitInfo.netTrans.AngleRotation;
		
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
			// The policy is loaded only when the battle is running; until then it is null and
			// OnDamage skips the group broadcast.
			policy = battleManager.battle.GetPolicyById(unitInfo.policyId);
			InitAIPolicy(policy);
		}
	}
	
	public override void OnCtrlModeChanged()
	{
		if(unitInfo.owner.Self) return;
			
		if(unitInfo.owner.state == BattlePlayer.JOIN) 
		{
			// Remote walls only get a name change here, since a wall has no components to switch.
			gameObject.name = "remote wall " + unitInfo.name;
		}
		
		if(unitInfo.owner.state == BattlePlayer.LEFT) 
		{
			gameObject.name = "remote wall ai " + unitInfo.name;
		}
	}
	
	public override void OnDamage(PVPUnitCtrl killer, int damage, long armyId, int remain) 
	{
		if(Dead) return;
		
		AddHateTarget(killer, damage);
		ApplyHateRela(killer, damage);
		if(policy != null && PVPHateBaseUnitCtrl.OnGroupHateChanged != null) {
			// Broadcasts a hate value of 1 against the attacker to units sharing this wall's hate
			// group.
			PVPHateBaseUnitCtrl.OnGroupHateChanged(this, killer, policy.hateGroup, 1);
		}
		
		int newHealth = health - damage;
		// Clamped at 0; reaching 0 sets Dead through the Health setter.
		SetHealth(Mathf.Max(0, newHealth));
		
		if(Dead) 
		{
			SoundManager.Instance.PlayUnitDead(unitInfo.model, Vector3.zero);
			Instantiate(dieExplosionPrefab, transform.position, Quaternion.identity);
			
			lifeCtrl.gameObject.SetActiveRecursively(false);
			// The life bar is a separate object, so it is hidden on its own before the wall
			// itself.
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
			gameObject.name = "self wall " + unitInfo.name;
			gameObject.layer = BattleLayer.ArmyLayer;
		}
		else 
		{
			gameObject.layer = BattleLayer.EnemyLayer;
			OnCtrlModeChanged();
		}
	}
	
	public void InitAIPolicy(PVEAIPolicy policy) {
		if(policy == null) {
			Debug.LogWarning("no policy " + unitInfo.id + "/" + unitInfo.policyId);
			return;
		}
		
		if(!string.IsNullOrEmpty(policy.hateRelName)) 
		{
			foreach(PVPUnitCtrl unit in battleManager.battleUnits) 
			{
				// Every battle unit whose name contains hateRelName gets this wall added as a hate
				// relation.
				if(unit.unitInfo.name.IndexOf(policy.hateRelName)!=-1 && unit is PVPHateBaseUnitCtrl) {
					((PVPHateBaseUnitCtrl)unit).AddHateRela(this);
				}
			}
		}
	}
	
	private void OnGroupHateChanged(PVPUnitCtrl sender, PVPUnitCtrl target, int hateGroup, int hateValue) {
		// Ignores hate groups of 0 or below, other groups, a missing policy, and senders of a
		// different owner.
		if(hateGroup <= 0 || policy == null || hateGroup != policy.hateGroup)return;
		if(sender.unitInfo.owner != unitInfo.owner)return;
		AddHateTarget(target, hateValue);
	}
}
