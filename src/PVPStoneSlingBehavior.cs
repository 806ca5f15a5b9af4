/*
 * Runs the AI of a unit that never moves: it turns in place and attacks from where it stands. Each
 * frame it first answers the unit's most hated target, then searches within inspectRange for a new
 * one, and does nothing when both fail. It subscribes to the static OnGroupHateChanged event while
 * enabled, so hate raised by any same-owner unit in its policy's hate group is added to its own,
 * and a target it finds itself is broadcast to that group in return. InitAIPolicy can also link
 * this unit to others by name through AddHateRela.
 */
using UnityEngine;

public class PVPStoneSlingBehavior : MonoBehaviour
{
    private float lastPunchTime;
    
    /// <summary>
    /// Search radius; OnEnable takes it from policeRange, and a positive policy.inspectRange
    /// replaces that.
    /// </summary>
    private float inspectRange = 10f;
    private float punchDuration = 2f;

    private PVPUnitCtrl unitCtrl;
    private PVPSimpleWeapon weapon;
    
    public PVPUnitCtrl attackTarget;
    
    public bool running;
    public PVEAIPolicy policy;
    
    #region -- Mono --
    private void Awake()
    {
        unitCtrl = GetComponent<PVPUnitCtrl>();
        weapon = GetComponent(typeof(PVPSimpleWeapon)) as PVPSimpleWeapon;
    }

    private void OnEnable()
    {
        // Range, cooldown and policy are read on each enable, so unit data must be ready before
        // the component turns on.
        inspectRange = unitCtrl.unitInfo.policeRange;
        punchDuration = Mathf.Max(2, unitCtrl.unitInfo.attackDuration);
        
        policy = unitCtrl.battleManager.battle.GetPolicyById(unitCtrl.unitInfo.policyId);
        InitAIPolicy(policy);
        
        // The event is static; the matching removal in OnDisable stops a disabled or destroyed
        // unit from still receiving broadcasts.
        PVPHateBaseUnitCtrl.OnGroupHateChanged += OnGroupHateChanged;
        
        running = true;
    }

    private void OnDisable()
    {
        PVPHateBaseUnitCtrl.OnGroupHateChanged -= OnGroupHateChanged;
        
        running = false;
    }    

    private void Update()
    {
        if (!running) {
                return;
        }
        
        if (!OnHate() && !Inspect()) {
            OnIdle();
        }
    }
    #endregion
    
    /// <summary>
    /// Handles the most hated target: a target beyond attackRange has its hate cleared and the
    /// search falls through to Inspect.
    /// </summary>
    private bool OnHate()
    {
        if (Firing(attackTarget)) {
            return true;
        }
        
        attackTarget = ((PVPHateBaseUnitCtrl)unitCtrl).GetMostHateTarget();
        if (attackTarget == null || attackTarget.Dead) {
            return false;
        }
        
        Vector3 ray = attackTarget.transform.position - transform.position;
        ray.y = 0f;
        float dist = ray.magnitude;
       
        if (dist > unitCtrl.unitInfo.attackRange) {
            ((PVPHateBaseUnitCtrl)unitCtrl).ClearHate(attackTarget);
            return false;
        }
        
        // The distance is already known to be within range here, so visibility decides between
        // attacking and falling through.
        if (unitCtrl.CanSeeTarget(attackTarget) && dist < unitCtrl.unitInfo.attackRange) {
            DoAttack(attackTarget);
            return true;
        }
        
        return false;
    }
    
    private bool Inspect()
    {
        if (Firing(attackTarget)) {
            return true;
        }
        
        // A new target found by search is announced to the group with hate value 1.
        if (attackTarget == null || attackTarget.Dead) {
            attackTarget = unitCtrl.SearchTarget(inspectRange);
            if (attackTarget == null || attackTarget.Dead) {
                return false;
            }
            
            if (policy != null && PVPHateBaseUnitCtrl.OnGroupHateChanged != null) {
                PVPHateBaseUnitCtrl.OnGroupHateChanged(unitCtrl, attackTarget, policy.hateGroup, 1);
            }
        }
        
        Vector3 ray = attackTarget.transform.position - transform.position;
        ray.y = 0f;
        float dist = ray.magnitude;
        // Targets that leave inspectRange are dropped so the next frame searches again.
        if (dist > inspectRange) {
            attackTarget = null;
            return false;
        }
        
        if (dist < unitCtrl.unitInfo.attackRange && unitCtrl.CanSeeTarget(attackTarget)) {
            DoAttack(attackTarget);
            return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// Idling is a no-op, as this behavior never moves.
    /// </summary>
    private bool OnIdle()
    {
        return true;
    }

    #region -- Attack --
    /// <summary>
    /// While a shot is in progress the unit keeps turning toward the target through FaceIt; there
    /// is no motor to stop.
    /// </summary>
    private bool Firing(PVPUnitCtrl target)
    {
        if (!InFire) {
            return false;
        }
        if (target == null) {
            return false;
        }
        Vector3 direction = target.transform.position - transform.position;
        direction.y = 0f;
        direction.Normalize();
        
        if (direction != Vector3.zero) {
            unitCtrl.FaceIt(Quaternion.LookRotation(direction, Vector3.up));
        }
        return true;
    }

    private bool InFire
    {
        get {
            return Time.time < lastPunchTime + weapon.Delay;
        }
    }
    
    /// <summary>
    /// Faces the target, then sends an attack only outside the blind range, inside the aim cone and
    /// after punchDuration has passed since the last one.
    /// </summary>
    private void DoAttack(PVPUnitCtrl target)
    {
        Vector3 ray = target.transform.position - transform.position;
        ray.y = 0f;
        float dist = ray.magnitude;
        ray /= dist;
        if (ray != Vector3.zero) {
            unitCtrl.FaceIt(Quaternion.LookRotation(ray, Vector3.up));
        }
        
        if (InBlindRange(dist)) {
            return;
        }
        
        if (!unitCtrl.AimingAt(target)) {
            return;
        }
        
        if (Time.time > lastPunchTime + punchDuration) {
            lastPunchTime = Time.time;
            
            unitCtrl.battleManager.SendAttack(unitCtrl.unitInfo.id, target.unitInfo.id);
        }
    }

    private bool InBlindRange(float dist)
    {
        if (dist < unitCtrl.unitInfo.attackBlindRange) {
            return true;
        }
        return false;
    }
    #endregion

#region -- AI relation methods --
    /// <summary>
    /// Without a policy the unit keeps its policeRange and joins no hate links; with one, every
    /// hate-based unit whose name contains hateRelName adds this unit as a hate relation.
    /// </summary>
    public void InitAIPolicy(PVEAIPolicy policy)
    {
        if (policy == null) {
            Debug.LogWarning("no policy " + unitCtrl.unitInfo.id + "/" + unitCtrl.unitInfo.policyId);
            return;
        }
        if (policy.inspectRange > 0) {
            inspectRange = policy.inspectRange;
        }

        if (!string.IsNullOrEmpty(policy.hateRelName)) {
            foreach(PVPUnitCtrl _ctrl in unitCtrl.battleManager.battleUnits) {
                if (_ctrl.unitInfo.name.IndexOf(policy.hateRelName) != -1) {
                    if (_ctrl is PVPHateBaseUnitCtrl) {
                        ((PVPHateBaseUnitCtrl)_ctrl).AddHateRela((PVPHateBaseUnitCtrl)unitCtrl);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Accepts a broadcast only for a positive hate group equal to this policy's group and a sender
    /// with the same owner, then adds the hate value for the target.
    /// </summary>
    private void OnGroupHateChanged(PVPUnitCtrl sender, PVPUnitCtrl target, int hateGroup, int hateValue)
    {
        if (hateGroup <= 0 || policy == null) {
            return;
        }
        
        if (hateGroup != policy.hateGroup) {
            return;
        }
        
        if (sender.unitInfo.owner != unitCtrl.unitInfo.owner) {
            return;
        }
        
        ((PVPHateBaseUnitCtrl)unitCtrl).AddHateTarget(target, hateValue);
    }
#endregion
}
