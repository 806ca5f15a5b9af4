/*
 * Drives a PVE unit's behaviour each frame from a PVEAIPolicy that is loaded when the battle
 * starts running. Update tries a fixed chain of behaviours: stand, escape, priority target, go
 * back, hate, inspect, follow, cycle patrol and path patrol. The first one that returns true
 * claims the frame, and the unit idles if none does. The behaviours share the attack and follow
 * targets, the spawn point used as a leash anchor, and the last-shot time. That time both freezes
 * the unit while the weapon delay runs and paces the next shot. Movement is expressed through the
 * NavMovementMotor's target, direction and facing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PVEAIUnitCtrl : HateBaseUnitCtrl, IAIPolicy
{
	/// <summary>
	/// Hysteresis flag for chasing a priority target: set once the target is beyond
	/// policy.maxFollowRange and cleared once it is within policy.followRange. It starts true, so
	/// the first check chases.
	/// </summary>
	public bool startFollow = true;
	/// <summary>
	/// Search radius for new targets and the distance at which an attack target is dropped. It
	/// comes from unitInfo.policeRange in OnInit and is replaced by policy.inspectRange when that
	/// is positive.
	/// </summary>
	public float inspectRange = 2;
	/// <summary>
	/// Units whose name matches policy.priorityTargetName, rebuilt by InitAIPolicy;
	/// FindPriorityTarget takes the first live one in list order.
	/// </summary>
	public List<PVEUnitCtrl> priorityTargetList = new List<PVEUnitCtrl>();

	/// <summary>
	/// Minimum seconds between shots in DoAttack; OnInit raises it to at least 2.
	/// </summary>
	public float punchDuration = 2;
    /// <summary>
    /// Leash radius measured from birthPos, not a firing range: beyond it OnHate and OnInspect drop
    /// hate and may send the unit home.
    /// </summary>
    public float maxAttackRange = 20;

	/// <summary>
	/// Shared by the priority-target and follow behaviours; InitAIPolicy sets the follow target
	/// after the priority target, so a follow target replaces it.
	/// </summary>
	public PVEUnitCtrl targetUnit;
	public PVEUnitCtrl attackTarget;

	/// <summary>
	/// escape arms the flee behaviour when policy.escapeHealth is positive, and escaped records
	/// that the flee finished. A zero escapePosition means no flee point has been picked yet.
	/// </summary>
	public bool escape;
	public bool escaped;
	public Vector3 escapePosition;

	public bool priorityTarget;

	public bool follow;

	/// <summary>
	/// Index into policy.patrolPoints, shared by cycle and path patrol and not reset by
	/// InitAIPolicy.
	/// </summary>
	public int  nextPatrolIndex;

	public Vector3 birthPos;
    public bool goback;

	/// <summary>
	/// Time of the last shot; InFire and DoAttack both measure from it.
	/// </summary>
	float lastPunchTime;
	/// <summary>
	/// Set when the battle pauses, so the next Running state resumes without reloading the policy
	/// or moving birthPos.
	/// </summary>
	bool paused;

	public PVEAIPolicy policy;

    NavMovementMotor motor;
    SimpleWeapon weapon;
    /// <summary>
    /// Caches the movement motor and the weapon whose Delay sets the firing freeze.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        motor = gameObject.GetComponent<NavMovementMotor>();
        weapon = (GetComponent(typeof(SimpleWeapon)) as SimpleWeapon);
    }

	public override void OnInit ()
	{
		base.OnInit ();

		inspectRange = unitInfo.policeRange;
		// For example, attackDuration 1.5 gives 2 and 3.5 gives 3.5.
		punchDuration = Mathf.Max(2f,unitInfo.attackDuration);
		// The event is static and shared by all units, so every initialised unit hears group-hate
		// broadcasts until OnDisable removes the handler.
		HateBaseUnitCtrl.OnGroupHateChanged += OnGroupHateChanged;
	}
	public override void OnBattleChanged ()
	{
		base.OnBattleChanged ();
		if(battleManager.state == PVEBattleManager.State.Running)
		{
			// Only a fresh start loads and applies the policy; a resume after Pause keeps the
			// current state.
			if(!paused)
			{
				policy = battleManager.battle.GetPolicyById(unitInfo.policyId);
				InitAIPolicy(policy);
			}
            motor.enabled = true;
            // The spawn point is captured when the battle first starts running, and the leash and
            // go-home logic measure from it.
            if(!paused)
                birthPos = transform.position;
            paused = false;
            // Without a policy Update stays off, since the behaviours read policy fields.
            running = policy != null;
        }

		if(battleManager.state == PVEBattleManager.State.Pause 
			||battleManager.state == PVEBattleManager.State.Finished)
		{
            motor.movementDirection = Vector3.zero;
            // Finished leaves paused false, so a later Running state reinitialises as a fresh
            // start.
            paused = battleManager.state == PVEBattleManager.State.Pause;
            running = false;
        }
	}

    protected override void OnDisable()
	{
        base.OnDisable();
        motor.enabled = false;
        HateBaseUnitCtrl.OnGroupHateChanged -= OnGroupHateChanged;
        running = false;
    }

    void Update()
    {
        if (!running)
            return;

        // && binds tighter than ||, so when OnStand claims the frame the idle stop runs after it.
        // Otherwise each behaviour runs in order until one returns true, and OnIdle runs only when
        // all return false. The order sets priority, so fleeing comes first and patrol last.
        if(OnStand()
            ||!OnEscape()
            &&!OnPriorityTarget()
            &&!OnGoback()
            &&!OnHate()
            &&!OnInspect()
            &&!OnFollow()
            &&!OnCyclePatrol()
            &&!OnPathPatrol())
            OnIdle();
    }

	bool OnStand()
	{
        // Returns true for every Stand unit, so stationary units never reach the rest of the
        // chain.
        if (policy.walkType != PVEAIPolicy.Stand)
            return false;
        if (Firing(attackTarget))
            return true;
	
		if(attackTarget == null || attackTarget.Dead)
		{
			attackTarget = SearchTarget(inspectRange);
			if(attackTarget == null || attackTarget.Dead)
				return true;
            else if (policy != null && HateBaseUnitCtrl.OnGroupHateChanged != null)
                HateBaseUnitCtrl.OnGroupHateChanged(this,attackTarget,policy.hateGroup, 1);
		}
		Vector3 vec = attackTarget.transform.position - transform.position;
		vec.y = 0;
		float dist = vec.magnitude;
		// Distances are measured on the XZ plane. Leaving inspectRange drops the target instead of
		// chasing it, because a standing unit never moves.
		if(dist > inspectRange)
		{
			attackTarget = null;
			return true;
		}
		if(CanSeeTarget(attackTarget))
		{
			if(dist <unitInfo.attackRange)
			{
				DoAttack(attackTarget);
				return true;
			}
		}
        motor.movementDirection = Vector3.zero;
        return true;
	}

	bool OnEscape()
	{
		if(!escape)
			return false;
		if(escaped)
			return false;
        // Fraction of health lost. Example: maxHealth 200 and health 120 give 0.4, so escapeHealth
        // 50 still waits; at health 100 the value is 50 and the flee starts.
        float per = (float)(maxHealth - health) / (float)maxHealth;

        if (policy.escapeHealth > per*100)
            return false;
		// Vector3.zero marks an unpicked flee point; integer Random.Range excludes its upper
		// bound, so any listed point can be chosen.
		if(escapePosition == Vector3.zero)
		{
			escaped = false;
			escapePosition = policy.escapePoints[UnityEngine.Random.Range(0,policy.escapePoints.Count)];
		}
		Vector3 walkDst = escapePosition - transform.position;
		walkDst.y = 0;
		float walkDstLen = walkDst.magnitude;
		// Arriving within 1 unit ends the flee for good and returns false, so the lower behaviours
		// take over in the same frame.
		if(walkDstLen < 1f)
		{
			escape = false;
			escaped = true;
			escapePosition = Vector3.zero;
			Escaped();
			return false;
		}

        motor.movementTarget = escapePosition;
        motor.facingDirection = motor.movementDirection;
        return true;
	}

    bool OnPriorityTarget()
    {
        if (!priorityTarget)
            return false;
        // When the current target is gone, the next live entry in priorityTargetList is taken;
        // with none left the behaviour switches itself off.
        if (targetUnit == null || targetUnit.Dead)
        {
            targetUnit = FindPriorityTarget();
            if (targetUnit == null || targetUnit.Dead)
            {
                priorityTarget = false;
                startFollow = true;
				return false;
            }
        }

        Vector3 vec = targetUnit.transform.position-transform.position;
        vec.y = 0;
        float dist = vec.magnitude;
        // While FightWith holds, the unit fires when it can and otherwise walks at the target; the
        // else branch applies chase hysteresis instead.
        if (FightWith(targetUnit))
        {
            if (Firing(targetUnit))
                return true;
            if (CanSeeTarget(targetUnit) && dist <unitInfo.attackRange)
            {
				DoAttack(targetUnit);
                return true;
            }
        }
        else
        {
            //去追目标
            if (dist > policy.maxFollowRange)
                startFollow = true;
            // Example with followRange 3 and maxFollowRange 10: at 12 the chase starts and
            // continues until within 3. The unit then lets lower behaviours act until the target
            // is past 10 again.
            if (startFollow && dist < policy.followRange)
                startFollow = false;
            if (!startFollow && dist < policy.maxFollowRange)
				return false;
        }
		
		motor.movementTarget = targetUnit.transform.position;
		motor.facingDirection = motor.movementDirection;
        return true;
    }

	bool OnHate()
	{
		// During the weapon delay the unit stays put, facing its target.
		if(Firing(attackTarget))
			return true;
        Vector3 vec = birthPos - transform.position;
        vec.y = 0;
        // Past the leash, the current target's hate is cleared. If nothing else is hated, goback
        // is set, and OnGoback, earlier in the chain, takes over from the next frame.
        if (vec.magnitude > maxAttackRange)
        {
            ClearHate(attackTarget);
            if (GetMostHateTarget() == null)
            {
               goback = true;
                return false;
            }
        }

		// Each frame the most hated target replaces attackTarget; when out of range or out of
		// sight, the unit walks towards it.
		attackTarget = GetMostHateTarget();
        if(attackTarget == null || attackTarget.Dead)
			return false;

		Vector3 vec2 = attackTarget.transform.position-transform.position;
		vec2.y = 0;
		float dist = vec2.magnitude;
		if(CanSeeTarget(attackTarget))
		{
			if(dist <unitInfo.attackRange)
			{
				DoAttack(attackTarget);
				return true;
			}
		}
		
		motor.movementTarget = attackTarget.transform.position;
		motor.facingDirection = motor.movementDirection;
		return true;
	}
	bool OnInspect()
	{
		if(Firing(attackTarget))
			return true;
		Vector3 vec = birthPos - transform.position;
		vec.y = 0;
		// Same leash as OnHate, but attackTarget is also cleared here, so the search below starts
		// again.
		if(vec.magnitude > maxAttackRange)
        {
            ClearHate(attackTarget);
			attackTarget = null;
			if(GetMostHateTarget() == null)
			{
				goback = true;
				return false;
			}
        }
		
		if(attackTarget == null || attackTarget.Dead)
		{
			// A target found within inspectRange is broadcast with hate 1. Every subscribed unit
			// with the same positive hateGroup, including this one, adds hate to it.
			attackTarget = SearchTarget(inspectRange);
			if(attackTarget == null || attackTarget.Dead)
				return false;
			else if (policy != null && HateBaseUnitCtrl.OnGroupHateChanged != null)
				HateBaseUnitCtrl.OnGroupHateChanged(this,attackTarget,policy.hateGroup, 1);
		}
		Vector3 vec2 = attackTarget.transform.position - transform.position;
		vec2.y = 0;
		float dist = vec2.magnitude;
		if(dist > inspectRange)
		{
			attackTarget = null;
			return false;
		}
		if(CanSeeTarget(attackTarget))
		{
			if(dist <unitInfo.attackRange)
			{
				DoAttack(attackTarget);
				return true;
			}
		}
		
		motor.movementTarget = attackTarget.transform.position;
		motor.facingDirection = motor.movementDirection;
		return true;
	}
    /// <summary>
    /// Approaches targetUnit until within inspectRange, then clears follow, so following happens
    /// once rather than continuously.
    /// </summary>
    bool OnFollow()
    {
        if (!follow)
            return false;
        if (targetUnit == null || targetUnit.Dead)
        {
            follow = false;
            return false;
        }
        Vector3 vector3_2 = targetUnit.transform.position - transform.position;
        vector3_2.y = 0;//矫正高低机体
        float magnitude = vector3_2.magnitude;
        if (magnitude < inspectRange)
        {
            follow = false;
            return false;
        }
        motor.movementTarget = targetUnit.transform.position;
        motor.facingDirection = motor.movementDirection;
        return true;
    }

    bool OnGoback()
    {
		if(!goback)
			return false;

        Vector3 dst = birthPos - transform.position;
        dst.y = 0;
        float dstLen = dst.magnitude;
        // Home needs a 0.1 tolerance on the XZ plane before goback clears.
        if(dstLen < 0.1f)
        {
			goback = false;
			return false;
        }
        motor.movementTarget = birthPos;

        motor.facingDirection = motor.movementDirection;
        return true;
    }

	bool OnCyclePatrol()
	{
		if(policy.walkType != PVEAIPolicy.CyclePatrol)
			return false;

		// Fewer than two points means no patrol, leaving the unit to idle.
		if (policy.patrolPoints == null || policy.patrolPoints.Count <= 1)
            return false;

        Vector3 dst = policy.patrolPoints[nextPatrolIndex] - transform.position;
        dst.y = 0;
        float dstLen = dst.magnitude;
        // Within 1 unit the index advances and wraps: with 3 points, reaching index 2 moves on to
        // 0.
        if(dstLen < 1)
        {
            nextPatrolIndex ++;
            if(nextPatrolIndex >= policy.patrolPoints.Count)
                nextPatrolIndex = 0;
        }
        motor.movementTarget = policy.patrolPoints[nextPatrolIndex];

        motor.facingDirection = motor.movementDirection;
        return true;
	}

    bool OnPathPatrol()
    {
        if (policy.walkType != PVEAIPolicy.PathPatrol)
            return false;

        if (policy.patrolPoints == null || policy.patrolPoints.Count <= 1)
            return false;

        Vector3 dst = policy.patrolPoints[nextPatrolIndex] - transform.position;
        dst.y = 0;
        float dstLen = dst.magnitude;
        if (dstLen < 1)
        {
            // At the last point this returns false every frame, so Update falls through to OnIdle
            // and the unit stays there.
            if (nextPatrolIndex >= policy.patrolPoints.Count-1)
            {
                Debug.Log("stop it");
                return false;
            }
            nextPatrolIndex++;
        }
        motor.movementTarget = policy.patrolPoints[nextPatrolIndex];

        motor.facingDirection = motor.movementDirection;
        return true;
    }

    bool OnIdle()
    {
        motor.movementDirection = Vector3.zero;
        return true;
    }

    public void InitAIPolicy(PVEAIPolicy policy)
    {
        // A null policy leaves all state unchanged, and OnBattleChanged then keeps running off.
        if (policy == null)
        {
            Debug.LogWarning("no policy " + unitInfo.id +"/"+unitInfo.policyId);
            return;
        }
		this.escape = false;
		this.escaped = false;
		this.targetUnit = null;
		// follow starts true; OnFollow clears it on the first frame it sees no live targetUnit.
		this.follow = true;

        ResetHate();
        this.policy = policy;

        int camp = policy.camp;
        // Friendly units are owned by the player's side, while ChangeCamp still receives the
        // policy's own camp.
        if(policy.camp == PVEArmy.CAMP_FRIENDLY)
            camp = PVEArmy.CAMP_PLAYER;

        PVEPlayer player = battleManager.battle.GetPlayerByType(camp);
        if(player == null)
            Debug.LogWarning("InitAIPolicy null player from camp "+policy.camp + "/" +camp);
        else
        {
            unitInfo.owner = player;
			ChangeCamp(policy.camp);
        }

        // Policy ranges override the defaults only when positive.
        if (policy.inspectRange > 0)
            inspectRange = policy.inspectRange;
        if (policy.maxAttackRange > 0)
            maxAttackRange = policy.maxAttackRange;
        if (policy.escapeHealth > 0)
        {
            escape = true;
			escaped = false;
        }
        this.priorityTarget = false;
        priorityTargetList = new List<PVEUnitCtrl>();
        if (!string.IsNullOrEmpty(policy.priorityTargetName))
        {
            // Every unit with the matching name is collected, whereas the follow search below
            // stops at the first match.
            foreach(var unit in battleManager.battleUnits)
            {
                if(unit.unitInfo.name.Equals(policy.priorityTargetName))
                    priorityTargetList.Add(unit);
            }
			PVEUnitCtrl target = FindPriorityTarget();
            if(target != null)
            {
                priorityTarget = true;
                targetUnit = target;
            }
        }

        if (!string.IsNullOrEmpty(policy.followTargetName))
        {
			PVEUnitCtrl target = null;
			foreach (var unit in battleManager.battleUnits)
			{
				if (unit.unitInfo.name.Equals(policy.followTargetName))
				{
					target = unit;
					break;
				}
			}
            if(target != null)
            {
                this.targetUnit = target;
                this.follow = true;
            }
        }

        if (!string.IsNullOrEmpty(policy.hateRelName))
        {
            foreach(var unit in battleManager.battleUnits)
            {
                // This unit is passed to AddHateRela on each matching unit that derives from
                // HateBaseUnitCtrl.
                if (unit.unitInfo.name.Equals(policy.hateRelName) && unit is HateBaseUnitCtrl)
                {
                    ((HateBaseUnitCtrl)unit).AddHateRela(this);
                }
            }
        }

    }
	
    /// <summary>
    /// Returns true while the weapon delay after the last shot runs, stopping the unit and turning
    /// it to the target on the XZ plane. With no target it returns false, so the caller carries on.
    /// </summary>
    private bool Firing(PVEUnitCtrl target)
    {
        if (!InFire)
            return false;
        if (target == null)
            return false;
        motor.movementDirection = Vector3.zero;

        Vector3 vec = target.transform.position - transform.position;
        vec.y = 0;
        vec.Normalize();
        motor.facingDirection = vec;
        return true;
    }

    private bool InFire
    {
        get
        {
            // Example: a shot at 10.0 with a 0.5 delay keeps the unit frozen until 10.5.
            return Time.time < lastPunchTime + weapon.Delay;
        }
    }
    /// <summary>
    /// Stops and faces the target first, so a unit inside attackBlindRange or not yet aimed still
    /// turns towards the target without shooting.
    /// </summary>
    private void DoAttack(PVEUnitCtrl target)
    {
        motor.movementDirection = Vector3.zero;
		Vector3 vec = target.transform.position - transform.position;
		vec.y = 0;
		float dist = vec.magnitude;
        vec /= dist;
        motor.facingDirection = vec;

        if (InBlindRange(dist))
            return;
		if(!AimingAt(target))
			return;
        // Example: with punchDuration 2 and a shot at 10.0, the next shot can fire after 12.0.
        if (Time.time > lastPunchTime + punchDuration)
        {
            Fire(target);
            lastPunchTime = Time.time;
        }
    }

	/// <summary>
	/// Overridable hooks: the base versions report the target as aimed at once and do nothing on
	/// escape or camp change.
	/// </summary>
	public virtual bool AimingAt(PVEUnitCtrl target)
	{
		return true;
	}
	
	public virtual void Escaped()
	{
	}
	
    bool InBlindRange(float dist)
    {
        if (dist < unitInfo.attackBlindRange)
        {
            return true;
        }
        return false;
    }

	public virtual void ChangeCamp(int camp)
	{	
	}

    void OnGroupHateChanged(PVEUnitCtrl sender,PVEUnitCtrl target,int hateGroup,int hateValue)
    {
        // Ignores broadcasts for hate group 0 or below, for another group, or before a policy
        // exists.
        if (hateGroup <= 0 ||policy == null || hateGroup != policy.hateGroup)
            return;
        if(!(this is HateBaseUnitCtrl))
            return;
        AddHateTarget(target, hateValue);
    }

	/// <summary>
	/// Returns the first non-null, live unit in list order, or null.
	/// </summary>
	PVEUnitCtrl FindPriorityTarget()
	{
		foreach(var unit in priorityTargetList)
		{
			if(unit != null && !unit.Dead)
				return unit;
		}
		return null;
	}
}
