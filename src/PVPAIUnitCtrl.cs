/*
 * Runs a unit's AI each frame with a fixed priority: return to the spawn point, then chase or
 * attack the most-hated target, then look for a nearby target, and otherwise stand still. Movement
 * goes only through the motor's target, direction and facing fields, and attacks are sent to the
 * BattleManager rather than applied here. Enabling the component reads range and timing values
 * from the unit info and policy, records the spawn point and subscribes to the shared group-hate
 * event. Disabling it unsubscribes. The unit controller is cast to PVPHateBaseUnitCtrl for all
 * hate calls.
 */
using UnityEngine;

public class PVPAIUnitCtrl : MonoBehaviour {
    public PVPUnitCtrl attackTarget = null;
    public float inspectRange = 2;
    public float maxAttackRange = 20f;
    /// <summary>
    /// Minimum gap in seconds between attack requests. OnEnable raises it to the unit's
    /// attackDuration when that is longer: 1.5 gives 2 and 3 gives 3.
    /// </summary>
    private float punchDuration = 2.0f;
    private float lastPunchTime = 0;

    PVPNavMovementMotor motor;
    public PVPUnitCtrl unitCtrl;
    public bool running = false;

    public bool goback = false;
    public Vector3 birthPos;
    public PVEAIPolicy policy;

    PVPSimpleWeapon weapon;

    public void Awake() {
        motor = GetComponent<PVPNavMovementMotor>();
        unitCtrl = GetComponent<PVPUnitCtrl>();
        weapon = GetComponent(typeof(PVPSimpleWeapon)) as PVPSimpleWeapon;
    }

    private void OnEnable() {
        motor.enabled = true;
        inspectRange = unitCtrl.unitInfo.policeRange;
        // OnEnable relies on Awake having already fetched the motor and unit controller.
        punchDuration = Mathf.Max(2.0f, unitCtrl.unitInfo.attackDuration);

        policy = unitCtrl.battleManager.battle.GetPolicyById(unitCtrl.unitInfo.policyId);
        InitAIPolicy(policy);

        birthPos = transform.position;

        // The unit subscribes its own handler, so a broadcast it makes in OnInspect also reaches
        // itself.
        PVPHateBaseUnitCtrl.OnGroupHateChanged += OnGroupHateChanged;

        running = true;
    }

    private void OnDisable() {
        motor.enabled = false;
        motor.movementDirection = Vector3.zero;

        PVPHateBaseUnitCtrl.OnGroupHateChanged -= OnGroupHateChanged;
        running = false;
    }

    void Update() {
        if (!running) {
            return;
        }

        // Each handler returns true once it has set the motor for this frame, and the remaining
        // handlers are then skipped.
        if (OnGoBack()) {
            return;
        }

        if (OnHate()) {
            return;
        }

        if (OnInspect()) {
            return;
        }

        OnIdle();
    }

    private bool OnHate() {
        if (Firing(attackTarget)) {
            return true;
        }

        // The leash is measured horizontally from the spawn point. With maxAttackRange 20, a unit
        // 21 units away drops its current target's hate, and it heads home if no other target is
        // hated.
        Vector3 distVec = birthPos - transform.position;
        distVec.y = 0;
        if (maxAttackRange > 0 && distVec.magnitude > maxAttackRange) {
            (unitCtrl as PVPHateBaseUnitCtrl).ClearHate(attackTarget);
            if ((unitCtrl as PVPHateBaseUnitCtrl).GetMostHateTarget() == null) {
                goback = true;
                return false;
            }
        }

        attackTarget = (unitCtrl as PVPHateBaseUnitCtrl).GetMostHateTarget();
        if (attackTarget == null || attackTarget.Dead) {
            return false;
        }

        Vector3 dist = attackTarget.transform.position - transform.position;
        dist.y = 0;
        float distance = dist.magnitude;
        if (unitCtrl.CanSeeTarget(attackTarget) && distance < unitCtrl.unitInfo.attackRange) {
            DoAttack(attackTarget);
            return true;
        }

        // The target is out of range or not visible, so the unit chases it. Facing follows
        // whatever direction the motor last moved.
        motor.movementTarget = attackTarget.transform.position;
        motor.facingDirection = motor.movementDirection;

        return true;
    }

    private bool OnInspect() {
        if (Firing(attackTarget)) {
            return true;
        }

        // search distance
        Vector3 distVec = birthPos - transform.position;
        distVec.y = 0;
        // Same leash check as OnHate, but the current target is also dropped so that a new one is
        // searched for below.
        if (maxAttackRange > 0 && distVec.magnitude > maxAttackRange) {
            (unitCtrl as PVPHateBaseUnitCtrl).ClearHate(attackTarget);

            attackTarget = null;
            if ((unitCtrl as PVPHateBaseUnitCtrl).GetMostHateTarget() == null) {
                goback = true;
                return false;
            }
        }

        // search future target
        if (attackTarget == null || attackTarget.Dead) {
            // A target is searched for only when there is none or it is dead, so a live target is
            // kept even after it leaves inspectRange.
            attackTarget = unitCtrl.SearchTarget(inspectRange);
            if (attackTarget == null || attackTarget.Dead) {
                return false;
            }

            if (policy != null && PVPHateBaseUnitCtrl.OnGroupHateChanged != null) {
                // Announces the new target to units in the same hate group with a hate value of 1.
                // The listeners filter by group and owner in OnGroupHateChanged.
                PVPHateBaseUnitCtrl.OnGroupHateChanged(unitCtrl, attackTarget, policy.hateGroup, 1);
            }
        }

        Vector3 dist = attackTarget.transform.position - transform.position;
        dist.y = 0;
        float distance = dist.magnitude;
        if (unitCtrl.CanSeeTarget(attackTarget) && distance < unitCtrl.unitInfo.attackRange) {
            DoAttack(attackTarget);
            return true;
        }

        motor.movementTarget = attackTarget.transform.position;
        motor.facingDirection = motor.movementDirection;

        return true;
    }

    private bool OnGoBack() {
        if (!goback) {
            return false;
        }

        Vector3 dist = birthPos - transform.position;
        dist.y = 0;
        float distance = dist.magnitude;
        // Within 1 unit horizontally of the spawn point, the unit counts as home. It clears the
        // flag and hands control back to the other handlers in the same frame.
        if (distance < 1) {
            goback = false;
            return false;
        }

        motor.movementTarget = birthPos;
        motor.facingDirection = motor.movementDirection;

        return true;
    }

    private bool OnIdle() {
        motor.movementDirection = Vector3.zero;

        return true;
    }

    private bool Firing(PVPUnitCtrl target) {
        // While a shot is in progress, the unit stands still and keeps facing the target instead
        // of moving.
        if (!InFire) {
            return false;
        }

        if (target == null) {
            return false;
        }
        motor.movementDirection = Vector3.zero;
        Vector3 directTo = target.transform.position - transform.position;
        directTo.y = 0;
        directTo.Normalize();
        motor.facingDirection = directTo;

        return true;
    }

    private bool InFire {
        get {
            // The in-fire window uses the weapon's Delay, while DoAttack spaces attacks by
            // punchDuration. Between the two, the unit may move but sends no new attack.
            return (Time.time < lastPunchTime + weapon.Delay);
        }
    }

    private void DoAttack(PVPUnitCtrl target) {
        motor.movementDirection = Vector3.zero;
        Vector3 directTo = target.transform.position - transform.position;
        directTo.y = 0;
        float distance = directTo.magnitude;
        directTo /= distance;
        motor.facingDirection = directTo;

        // Inside the blind range the unit only turns toward the target and sends no attack.
        if (InBlindRange(distance)) {
            return;
        }

        if (!unitCtrl.AimingAt(target)) {
            return;
        }

        // Example: with punchDuration 2 and a last attack at 10.0, the next request is allowed
        // once Time.time passes 12.0.
        if (Time.time > lastPunchTime + punchDuration) {
            Debug.Log("do fire " + name);
            lastPunchTime = Time.time;
            unitCtrl.battleManager.SendAttack(unitCtrl.unitInfo.id, target.unitInfo.id);
        }
    }

    private bool InBlindRange(float dist) {
        if (dist < unitCtrl.unitInfo.attackBlindRange) {
            return true;
        }

        return false;
    }

    public void InitAIPolicy(PVEAIPolicy policy) {
        if (policy == null) {
            Debug.LogWarning("no policy " + unitCtrl.unitInfo.id + "/" + unitCtrl.unitInfo.policyId);
            return;
        }

        // The policy overrides the ranges only when its value is positive, so a 0 keeps the
        // unit-info or default value.
        if (policy.inspectRange > 0) {
            inspectRange = policy.inspectRange;
        }

        if (policy.maxAttackRange > 0) {
            maxAttackRange = policy.maxAttackRange;
        }

        (unitCtrl as PVPHateBaseUnitCtrl).ResetHate();
        // Every battle unit whose name contains hateRelName gets this unit in its relation table,
        // so hate it passes through ApplyHateRela reaches this unit.
        if (!string.IsNullOrEmpty(policy.hateRelName)) {
            foreach (PVPUnitCtrl ctrl in unitCtrl.battleManager.battleUnits) {
                if (ctrl.unitInfo.name.IndexOf(policy.hateRelName) == -1) {
                    continue;
                }

                if (ctrl is PVPHateBaseUnitCtrl) {
                    (ctrl as PVPHateBaseUnitCtrl).AddHateRela(unitCtrl as PVPHateBaseUnitCtrl);
                }
            }
        }
    }

    private void OnGroupHateChanged(PVPUnitCtrl sender, PVPUnitCtrl target, int hateGroup, int hateValue) {
        // Events are ignored unless this unit's policy has the same positive hate group and the
        // sender has the same owner.
        if (hateGroup <= 0 || policy == null || hateGroup != policy.hateGroup) {
            return;
        }

        if (sender.unitInfo.owner != unitCtrl.unitInfo.owner) {
            return;
        }

        (unitCtrl as PVPHateBaseUnitCtrl).AddHateTarget(target, hateValue);
    }
}
