/*
 * Gives the local player direct control of a group unit. Dragging from the unit onto the ground
 * records points that are smoothed into a path and drawn with a LineRenderer; Update then works
 * through a priority chain each frame: follow the path, else fight near the last stop point, else
 * walk back to it, else stand still. Movement and facing are handed to PVPNavMovementMotor, and
 * attacks are only requested from the battle manager, subject to the blind range, the unit's aim
 * cone and a cooldown. Collisions with anything but ground drop the path and push the unit back.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVPPlayerUnitCtrl : MonoBehaviour
{
    /// <summary>
    /// Leash distance: chasing farther than this from lastStopPoint sends the unit back.
    /// </summary>
    public float maxAttackRange = 20f;
    
    /// <summary>
    /// Index of the path point the unit is walking toward.
    /// </summary>
    public int nextPathIndex;
    /// <summary>
    /// Anchor for the leash and the point returned to; set where a path ends or is cut short.
    /// </summary>
    public Vector3 lastStopPoint;
    
    public PVPUnitCtrl attackTarget;
    
    /// <summary>
    /// Raw ground points from the drag, stored with y = 0; pathPoints is the smoothed path built
    /// from them.
    /// </summary>
    public List<Vector3> pollPoints = new List<Vector3>();
    public List<Vector3> pathPoints = new List<Vector3>();
    private PathSmooth pathSmooth = new PathSmooth();
    
    private float lastPunchTime;
    /// <summary>
    /// Cooldown between attacks; OnEnable raises it to the unit's attackDuration when that is above
    /// 2.
    /// </summary>
    private float punchDuration = 2f;
    
    private bool ring;
    /// <summary>
    /// Set on press so the first drag event clears the previous path before new points are added.
    /// </summary>
    public bool rePath;
    public bool isPolling;
    public bool goBacking;
    
    public bool playMovingAudio;
    
    public bool running;
    
    private bool touchTarget;
    
    private LineRenderer pathRender;
    
    private PVPNavMovementMotor motor;
    public PVPGroupUnitCtrl unitCtrl;
    private PVPSimpleWeapon weapon;
    
    private void Awake()
    {
        pathRender = GetComponent<LineRenderer>();
        motor = GetComponent<PVPNavMovementMotor>();
        unitCtrl = GetComponent<PVPGroupUnitCtrl>();

        weapon =  GetComponent(typeof(PVPSimpleWeapon)) as PVPSimpleWeapon;
        
        // Makes the unit receive touch input; OnInput is attached and removed in OnEnable and
        // OnDisable.
        gameObject.AddComponent<UIButton3D>();
    }
    
    
    private void OnEnable()
    {
        motor.enabled = true;
        GetComponent<UIButton3D>().SetInputDelegate(OnInput);
        
        lastStopPoint = transform.position;
        
        // Keeps at least 2 seconds between attacks.
        punchDuration = Mathf.Max(2, unitCtrl.unitInfo.attackDuration);
        
        running = true;
    }
    
    private void OnDisable()
    {
        motor.enabled = false;
        // Clears the motor's direction so the agent's path is reset as well.
        motor.movementDirection = Vector3.zero;
        GetComponent<UIButton3D>().RemoveInputDelegate(OnInput);

        running = false;
    }
    
    private void Update()
    {
        if (!running) {
                return;
        }
        
        // Earlier steps win: a path beats combat, combat beats returning, and only when all three
        // decline does the unit idle.
        if (!OnFollowPath() && !OnInspect() && !OnGoBack()) {
            OnIdle();
        }
    }
    
    private bool OnFollowPath()
    {
        // A path needs at least two points, so a single tap point does not start movement.
        if (pathPoints == null || pathPoints.Count <= 1) {
            return false;
        }
        
        // When the path was drawn onto an enemy, walking stops as soon as that enemy is inside
        // attack range and OnInspect takes over.
        if (touchTarget && attackTarget != null) {
            Vector3 ray = attackTarget.transform.position - transform.position;
            ray.y = 0f;
            float dist = ray.magnitude;
            
            if (dist < unitCtrl.unitInfo.attackRange) {
                CleanPath();
                touchTarget = false;
                lastStopPoint = transform.position;
                return false;
            }
        }
        
        Vector3 direction = pathPoints[nextPathIndex] - transform.position;
        direction.y = 0f;
        
        float pathDis = direction.magnitude;
        // Within 0.1 units of a point the next one becomes the goal; past the last point the path
        // is cleared.
        if (pathDis < 0.1f) {
            ++nextPathIndex;
            if (nextPathIndex >= pathPoints.Count) {
                CleanPath();
                lastStopPoint = transform.position;
                return false;
            }
            
            direction = pathPoints[nextPathIndex] - transform.position;
            direction.y = 0f;
        }
        
        // A target not chosen by touch is dropped while a path is being followed.
        if (!touchTarget && attackTarget != null) {
            attackTarget = null;
        }
        
        RenderPath();
        
        // During a shot the path is kept and drawn, but the motor's direction is not changed.
        if (InFire) {
            return true;
        }
        
        // Moving sound plays once per path, after the first point is reached; CleanPath allows it
        // again.
        if (nextPathIndex > 0 && !playMovingAudio) {
            playMovingAudio = true;
            SoundManager.Instance.PlayMove(this.audio, unitCtrl.unitInfo.prototypeId);
        }
       
        motor.movementDirection = direction.normalized;
        motor.facingDirection = motor.movementDirection;
        return true;
    }

    /// <summary>
    /// Keeps fighting near lastStopPoint: finish the current shot, return if leashed too far, find
    /// a target within policeRange, attack if visible and in range, otherwise chase.
    /// </summary>
    private bool OnInspect()
    {
        if (goBacking) {
            return false;
        }
        
        if (Firing(attackTarget)) {
            return true;
        }
        
        Vector3 delta = lastStopPoint - transform.position;
        delta.y = 0f;
        float dist = delta.magnitude;

        if (dist > maxAttackRange) {
            goBacking = true;
            attackTarget = null;
            return false;
        }
        
        if (attackTarget == null || attackTarget.Dead) {
            attackTarget = unitCtrl.SearchTarget(unitCtrl.unitInfo.policeRange);
            // Nothing to fight: walk back to the stop point.
            if (attackTarget == null || attackTarget.Dead) {
                goBacking = true;
                return false;
            }
        }
        
        Vector3 _ray = attackTarget.transform.position - transform.position;
        _ray.y = 0f;
        float _dist = _ray.magnitude;
        
        if (unitCtrl.CanSeeTarget(attackTarget) && _dist < unitCtrl.unitInfo.attackRange) {
            DoAttack(attackTarget);
            return true;
        }
        
        // Chasing uses the agent route, so the unit steers around obstacles toward the target.
        motor.movementTarget = attackTarget.transform.position;
        motor.facingDirection = motor.movementDirection;
        return true;
    }
    
    /// <summary>
    /// Walks back until within 1 unit of lastStopPoint, then lets the chain fall through to
    /// inspecting or idling.
    /// </summary>
    private bool OnGoBack()
    {
        if (!goBacking) {
            return false;
        }
        
        Vector3 delta = lastStopPoint - transform.position;
        delta.y = 0f;
        float dist = delta.magnitude;
        if (dist < 1f) {
            goBacking = false;
            return false;
        }
        
        motor.movementTarget = lastStopPoint;
        motor.facingDirection = motor.movementDirection;
        return true;
    }
    
    private bool OnIdle()
    {
        motor.movementDirection = Vector3.zero;
        return true;
    }
    
    /// <summary>
    /// PRESS starts a gesture, DRAG builds the path, NO_CHANGE is ignored, and any other event ends
    /// the gesture, where a tap on an enemy picks it as target.
    /// </summary>
    private void OnInput(ref POINTER_INFO ptr)
    {
        if(!running) 
        {
            return;
        }
        
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
            isPolling = true;
            
            touchTarget = false;
            rePath = true;
            
            // Only one unit shows its selection ring: all others are switched off first, and the
            // touch sound plays only when this unit was not already selected.
            if (!ring) {
            
                PVPPlayerUnitCtrl[] ctrls = FindObjectsOfType(typeof(PVPPlayerUnitCtrl)) as PVPPlayerUnitCtrl[];
                foreach(PVPPlayerUnitCtrl ctrl in ctrls) {
                    ctrl.ShowRing(false);
                }
                ShowRing(true);
                
                SoundManager.Instance.PlayTouchUnit(this.audio, this.unitCtrl.unitInfo.prototypeId, unitCtrl.unitInfo.model);
            }
        } else if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE) {
            if (ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE) {
                return;
            }
            
             if (!isPolling) {
                  return;
            }
            
            if (rePath) {
                CleanPath();
                rePath = false;
            }
            RaycastHit hit;
            
            // Dragging over an enemy marks it as the touched target while the path is still drawn.
            if (Physics.Raycast(ptr.ray, out hit, Mathf.Infinity, 1 << BattleLayer.EnemyLayer)) {
                UnitHighlightCtrl highlight = hit.transform.GetComponentInChildren<UnitHighlightCtrl>();
                if (highlight != null) {
                    highlight.OnStay();
                }
                
                touchTarget = true;
                attackTarget = hit.collider.GetComponent<PVPUnitCtrl>();
            }
            
            if (Physics.Raycast(ptr.ray, out hit, Mathf.Infinity, 1<<BattleLayer.GroundLayer)) {
                RaycastHit h;
                
                // While the pointer is still over this unit's own body no point is added.
                if (Physics.Raycast(ptr.ray, out h, Mathf.Infinity, 1 << BattleLayer.ArmyLayer)) {
                    if (h.collider.transform.IsChildOf(transform))
                    {
                        return;
                    }
                }
                if (Physics.Raycast(ptr.ray, out h, Mathf.Infinity)) {
                    // Touching an obstacle ends point collection for the rest of this drag.
                    if (h.collider.CompareTag("obstacle")) {
                        isPolling = false;
                        return;
                    }
                }
                if (pollPoints.Count == 0) {
                    pollPoints.Add(new Vector3(hit.point.x, 0f, hit.point.z));
                    return;
                }
                
                
                Vector3 lastPoint = pollPoints[pollPoints.Count - 1];
                float dist = Vector3.Distance(lastPoint, hit.point);
                // New points must be more than 1 unit from the last one; the smoother gets 5
                // output points per input point, so 4 input points allow 20.
                if (dist > 1) {
                    pollPoints.Add(new Vector3(hit.point.x, 0f, hit.point.z));
                    pathSmooth.MaxPoint = pollPoints.Count * 5;
                    pathPoints = pathSmooth.SmoothPoint(pollPoints);
                }
                
                // A fresh path of at least two points cancels returning.
                if (goBacking && pathPoints.Count > 1) {
                    goBacking = false;
                }
            }
        } else {
            rePath = false;
            isPolling = false;
            
            RaycastHit hit;
            if (Physics.Raycast(ptr.ray, out hit, Mathf.Infinity, 1 << BattleLayer.EnemyLayer)) {
                touchTarget = true;
                attackTarget = hit.collider.GetComponent<PVPUnitCtrl>();
            }
        }
    }
    
    /// <summary>
    /// Resets path state, point lists, the moving-sound flag and the drawn line together.
    /// </summary>
    private void CleanPath()
    {
        nextPathIndex = 0;
        pathPoints.Clear();
        pollPoints.Clear();
        
        this.playMovingAudio = false;
        
        pathRender.SetVertexCount(0);
    }
    
    private void RenderPath()
    {
        int index = 0;
        pathRender.SetVertexCount(0);
        // Starts one point before the goal so the segment being walked stays visible; the clamp
        // keeps index 0 valid.
        for (int i = Mathf.Clamp(nextPathIndex - 1, 0, pathPoints.Count); i < pathPoints.Count; ) {
            Vector3 p = pathPoints[i++];
            pathRender.SetVertexCount(index + 1);
            pathRender.SetPosition(index++, p);
        }
    }
    
    /// <summary>
    /// While a shot is in progress the unit stands still and faces the target; returns false
    /// outside that window or without a target.
    /// </summary>
    private bool Firing(PVPUnitCtrl target)
    {
        if (!InFire) {
            return false;
        }
        if (target == null) {
            return false;
        }
        
        motor.movementDirection = Vector3.zero;
        
        Vector3 direction = target.transform.position - transform.position;
        direction.y = 0f;
        direction.Normalize();
        
        motor.facingDirection = direction;
        return true;
    }

    /// <summary>
    /// True for weapon.Delay seconds after the last attack request.
    /// </summary>
    private bool InFire
    {
        get {
            return Time.time < lastPunchTime + weapon.Delay;
        }
    }
    
    public void ShowRing(bool enable)
    {
        ring = enable;
        unitCtrl.ShowRing(ring);
    }
    
    /// <summary>
    /// Stops and faces the target, then sends an attack only if the target is outside the blind
    /// range, inside the 45 degree aim cone and punchDuration has passed.
    /// </summary>
    private void DoAttack(PVPUnitCtrl target)
    {
        motor.movementDirection = Vector3.zero;
        Vector3 ray = target.transform.position - transform.position;
        ray.y = 0f;
        float dist = ray.magnitude;
        ray /= dist;
        motor.facingDirection = ray;
        
        if (InBlindRange(dist)) {
            return;
        }
        
        if (!unitCtrl.AimingAt(target)) {
            return;
        }
        
        if (Time.time > lastPunchTime + punchDuration) {
            Debug.Log("do fire " + name);
            lastPunchTime = Time.time;
            
            // Only the attack request is sent here; health changes arrive later through OnDamage.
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
    
    /// <summary>
    /// Any non-ground hit drops the path, makes the current spot the new stop point and moves the
    /// unit opposite to its move direction.
    /// </summary>
    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (hit.gameObject.layer == BattleLayer.GroundLayer) {
            return;
        }

        CleanPath();
        lastStopPoint = transform.position;
        
        Vector3 direction = new Vector3(hit.moveDirection.x, 0f, hit.moveDirection.z);
        motor.movementDirection = direction * -1f;
    }
}
