/*
 * AI for a stationary turret that fires at enemies it hates or finds nearby. Each Update first
 * tries OnHate, which attacks the most hated target within attack range, then Inspect, which
 * attacks the nearest enemy within inspect range. A shot is a SendAttack request to the battle
 * manager, spaced at least punchDuration apart. Enabling reads the ranges and policy and
 * subscribes to the shared group-hate event; disabling unsubscribes and stops the loop.
 */
using UnityEngine;

public class PVPTurretBehavior : MonoBehaviour 
{
	private PVPUnitCtrl unitCtrl;
	private float lastPunchTime;
	
	public PVPUnitCtrl attackTarget;
	public bool running;
	public PVEAIPolicy policy;
	
	private PVPSimpleWeapon weapon;
	public float punchDuration = 2f;
	public float inspectRange = 2f;
	
	void Awake()
	{
		unitCtrl = GetComponent<PVPUnitCtrl>();
		weapon = GetComponent(typeof(PVPSimpleWeapon)) as PVPSimpleWeapon;
	}
	
	void OnEnable()
	{
		// The attack interval is never under 2 seconds: an attackDuration of 1.5 gives 2.
		punchDuration = Mathf.Max(2, unitCtrl.unitInfo.attackDuration);
		inspectRange = unitCtrl.unitInfo.policeRange;
		policy = unitCtrl.battleManager.battle.GetPolicyById(unitCtrl.unitInfo.policyId);
		// Runs after policeRange is read, so a positive policy inspectRange overrides it.
		InitAIPolicy(policy);
		PVPHateBaseUnitCtrl.OnGroupHateChanged += OnGroupHateChanged;
		running = true;
	}
	
	void OnDisable()
	{
		PVPHateBaseUnitCtrl.OnGroupHateChanged -= OnGroupHateChanged;
		running = false;
	}
	
	void Update()
	{
		if(!running) return;
		if(OnHate())return;	
		if(Inspect())return;
		OnIdle();
	}
	
	private bool OnHate()
	{
		// During the weapon delay after a shot, the turret keeps its current target and skips all
		// target selection.
		if(Firing(attackTarget)) return true;
		
		attackTarget = ((PVPHateBaseUnitCtrl)unitCtrl).GetMostHateTarget();
		if(attackTarget == null || attackTarget.Dead) 
		{
			return false;
		}
		
		Vector3 dir = attackTarget.transform.position - transform.position;
		dir.y = 0;
		float dist = dir.magnitude;
		if(dist > unitCtrl.unitInfo.attackRange) 
		{
			((PVPHateBaseUnitCtrl)unitCtrl).ClearHate(attackTarget);
			return false;
		}
		
		if(unitCtrl.CanSeeTarget(attackTarget) && dist < unitCtrl.unitInfo.attackRange) 
		{
			DoAttack(attackTarget);
			return true;
		}
		
		return false;
	}
	
	private bool Inspect()
	{
		if(Firing(attackTarget)) return true;
		
		if(attackTarget == null || attackTarget.Dead)
		{
			attackTarget = unitCtrl.SearchTarget(inspectRange);
			if(attackTarget == null || attackTarget.Dead) 
			{
				return false;
			}
			// A newly found target is broadcast with a hate value of 1, so allies in the same hate
			// group also start hating it.
			if(policy != null && PVPHateBaseUnitCtrl.OnGroupHateChanged != null) {
				PVPHateBaseUnitCtrl.OnGroupHateChanged(unitCtrl, attackTarget, policy.hateGroup, 1);
			}
		}
		
		Vector3 dir = attackTarget.transform.position - transform.position;
		dir.y = 0;
		float dist = dir.magnitude;
		if(dist > inspectRange) 
		{
			// Releasing the target makes the next Inspect search again.
			attackTarget = null;
			return false;
		}
		
		if(dist < unitCtrl.unitInfo.attackRange && unitCtrl.CanSeeTarget(attackTarget)) 
		{
			DoAttack(attackTarget);
			return true;
		}

		return false;
	}
	
	private bool OnIdle()
	{
		return true;
	}
	
	private bool Firing(PVPUnitCtrl target) 
	{
		if(!InFire) return false;
		
		return true;
	}
	
	bool InFire {
		// True for weapon.Delay seconds after lastPunchTime.
		get { return Time.time < lastPunchTime + weapon.Delay; }
	}
	
	private void DoAttack(PVPUnitCtrl target)
	{
		Vector3 attackDir = target.transform.position - transform.position;
		attackDir.y = 0;
		float dist = attackDir.magnitude;
		attackDir /= dist;
		
		if(InBlindRange(dist))return;
		
		// Example: with the last shot at 10.0 and punchDuration at 2, the next request goes out
		// only after 12.0.
		if(Time.time > lastPunchTime + punchDuration) 
		{
			Debug.Log(" turret fire " + Time.time);
			unitCtrl.battleManager.SendAttack(unitCtrl.unitInfo.id, target.unitInfo.id);
			lastPunchTime = Time.time;			
		}
	}
	
	private bool InBlindRange(float dist)
	{
		if(dist < unitCtrl.unitInfo.attackBlindRange) return true;
		return false;
	}
	
	public void InitAIPolicy(PVEAIPolicy policy) {
		if(policy == null) {
			Debug.LogWarning("no policy " + unitCtrl.unitInfo.id + "/" + unitCtrl.unitInfo.policyId);
			return;
		}
		
		if(policy.inspectRange > 0) {
			inspectRange = policy.inspectRange;
		}
		
		if(!string.IsNullOrEmpty(policy.hateRelName)) 
		{
			foreach(PVPUnitCtrl unit in unitCtrl.battleManager.battleUnits) 
			{
				// Every battle unit whose name contains hateRelName gets this turret added as a
				// hate relation.
				if(unit.unitInfo.name.IndexOf(policy.hateRelName)!=-1 && unit is PVPHateBaseUnitCtrl) {
					((PVPHateBaseUnitCtrl)unit).AddHateRela((PVPHateBaseUnitCtrl)unitCtrl);
				}
			}
		}
	}
	
	private void OnGroupHateChanged(PVPUnitCtrl sender, PVPUnitCtrl target, int hateGroup, int hateValue) {
		// Ignores hate groups of 0 or below, other groups, and broadcasts sent by units of a
		// different owner.
		if(hateGroup <= 0 || policy == null || hateGroup != policy.hateGroup)return;
		if(sender.unitInfo.owner != unitCtrl.unitInfo.owner)return;
		((PVPHateBaseUnitCtrl)unitCtrl).AddHateTarget(target, hateValue);
	}
	
}
