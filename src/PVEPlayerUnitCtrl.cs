/*
 * Moves and fights a player unit from touch input. Dragging from the unit records ground points,
 * which are smoothed into a path. Each frame Update tries returning to its anchor, then following
 * the path, then fighting nearby enemies, and otherwise idles; the first step that returns true
 * ends the frame. lastStopPoint is the anchor, set whenever the unit stops, and straying more than
 * maxAttackRange from it while chasing sends the unit back. Movement is set through the
 * NavMovementMotor's direction, target and facing fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class PVEPlayerUnitCtrl : PVEUnitCtrl
{
    //利用路径点代理
    public int nextPathIndex = 0;
    /// <summary>
    /// The anchor the unit returns to. It is reset when a path ends, when the unit stops near a
    /// touched target, on a collision, and when the battle starts or runs.
    /// </summary>
    public Vector3 lastStopPoint;
    public PVEUnitCtrl attackTarget;
    
    /// <summary>
    /// Time.time of the last shot; drives both InFire and the punchDuration interval.
    /// </summary>
    private float lastPunchTime = 0;
    public float punchDuration = 2.0f;
    /// <summary>
    /// Leash radius around lastStopPoint while chasing in OnInspect.
    /// </summary>
    public float maxAttackRange = 20.0f;

    /// <summary>
    /// Whether this unit's selection ring is shown; a press only reselects and plays the touch
    /// sound when it isn't.
    /// </summary>
    private bool ring = false;

    private NavMovementMotor motor;
    private LineRenderer pathRender;
    private SimpleWeapon weapon;

    //路径points
    private List<Vector3> pollPoints = new List<Vector3>();
    /// <summary>
    /// Smoothed form of pollPoints and the list the unit actually follows; pollPoints holds the raw
    /// drag points at y = 0, more than 1 unit apart.
    /// </summary>
    private List<Vector3> pathPoints = new List<Vector3>();

    //触摸与追击相关参数
    public bool rePath = false;
    /// <summary>
    /// rePath makes the first drag after a press clear the old path. isPolling stays true while a
    /// drag collects points and turns off on release or on hitting an obstacle.
    /// </summary>
    public bool isPolling = false;
    public bool goBacking = false;
    /// <summary>
    /// Set when a drag or release ray hits an enemy; together with attackTarget it makes path
    /// following stop once that enemy is in attack range.
    /// </summary>
    private bool touchTarget = false;

    //移动相关
    private PathSmooth pathSmooth = new PathSmooth();
    /// <summary>
    /// Keeps the move sound to once per path; CleanPath resets it.
    /// </summary>
    public bool playMovingAudio = false;

	public override void Awake()
	{
        base.Awake();

        motor = gameObject.GetComponent<NavMovementMotor>();
        pathRender = GetComponent<LineRenderer>();
        weapon = GetComponent(typeof(SimpleWeapon)) as SimpleWeapon;
    }

    public override void OnInit()
    {
        UIButton3D button = gameObject.AddComponent<UIButton3D>();
        button.SetInputDelegate(OnInput);

        // The attack interval is at least 2 seconds: attackDuration 1.5 gives 2, and 3 gives 3.
        punchDuration = Mathf.Max(2, unitInfo.attackDuration);
    }
    
    public override void OnBattleChanged()
    {
        base.OnBattleChanged();

        // Start and Running both enable the motor and make the current position the anchor; other
        // states leave the motor as it is.
        if (battleManager.state == PVEBattleManager.State.Running ||
            battleManager.state == PVEBattleManager.State.Start)
        {
            motor.enabled = true;
            lastStopPoint = transform.position;
            running = true;
        }

        // Pause and Finished stop movement and the per-frame logic; input is also ignored while
        // not running.
        if (battleManager.state == PVEBattleManager.State.Pause ||
            battleManager.state == PVEBattleManager.State.Finished)
        {
            motor.movementDirection = Vector3.zero;
            running = false;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        motor.enabled = false;
        running = false;
    }

    private void Update()
    {
        if (!running) return;

        // Order matters. Going back beats a drawn path, which beats fighting, so a fresh path
        // cancels chasing; an active return gives way only when input clears goBacking.
        if (!OnGoBack() && !OnFollowPath() && !OnInspect())
        {
            OnIdle();
        }
    }

    private bool OnFollowPath()
    {
        // A path needs at least two points, so a single drag point is not followed.
        if (pathPoints == null || pathPoints.Count <= 1) return false;

        //到达身边
        if (touchTarget && attackTarget != null)
        {
            Vector3 dirTarget = attackTarget.transform.position - transform.position;
            dirTarget.y = 0;

            float distLeft = dirTarget.magnitude;
            // Near a touched enemy the path is dropped and false is returned while attackTarget is
            // kept, so OnInspect takes over in the same frame.
            if (distLeft < unitInfo.attackRange) 
            {
                CleanPath();
                touchTarget = false;

                lastStopPoint = transform.position;

                return false;
            }
        }

        //开始移动
        Vector3 direction = pathPoints[nextPathIndex] - transform.position;
        direction.y = 0;

        float distance = direction.magnitude;
        // A waypoint counts as reached within 0.1 units. After the last one the path is cleared
        // and the unit's position becomes the new anchor.
        if (distance < 0.1f) 
        {
            nextPathIndex++;
            if (nextPathIndex >= pathPoints.Count) 
            {
                CleanPath();
                lastStopPoint = transform.position;
                return false;
            }
            
            direction = pathPoints[nextPathIndex] - transform.position;
            direction.y = 0;
        }

        // A path drawn without touching an enemy is a plain move, so any earlier target is
        // dropped.
        if (!touchTarget && attackTarget != null) {
            attackTarget = null;
        }

        RenderPath();
        
        if (nextPathIndex > 0 && !playMovingAudio) {
            playMovingAudio = true;
            SoundManager.Instance.PlayMove(audio, unitInfo.prototypeId);
        }

        //fire or move
        if (InFire) return true;

        // Reached only when the weapon is idle. While InFire the path is kept but no movement is
        // set, and returning true keeps OnInspect from running.
        motor.movementDirection = direction.normalized;
        motor.facingDirection = motor.movementDirection;

        return true;
    }

    private bool OnInspect()
    {
        if (goBacking) return false;

        //攻击当中
        if (Firing(attackTarget))
        {
            return true;
        }

        //超过原地半径
        Vector3 dir = lastStopPoint - transform.position;
        dir.y = 0;

        float dist = dir.magnitude;
        // Leash: more than maxAttackRange from the anchor (20 by default) gives up the target and
        // starts the return.
        if (dist > maxAttackRange) 
        {
            goBacking = true;
            attackTarget = null;
            return false;
        }

        //请示攻击
        if (attackTarget == null || attackTarget.Dead)
        {
            attackTarget = SearchTarget(unitInfo.policeRange);
            // With no living target within policeRange, the unit idles this frame and heads back
            // to the anchor from the next.
            if (attackTarget == null || attackTarget.Dead) 
            {
                goBacking = true;
                return false;
            }
        }

        Vector3 dirTarget = attackTarget.transform.position - transform.position;
        dirTarget.y = 0;

        float distTarget = dirTarget.magnitude;
        // Attacks only a visible target within attackRange; otherwise it chases by setting the
        // motor's target position.
        if (CanSeeTarget(attackTarget) && distTarget < unitInfo.attackRange)
        {
            DoAttack(attackTarget);
            return true;
        }

        //move
        motor.movementTarget = attackTarget.transform.position;
        motor.facingDirection = motor.movementDirection;

        return true;
    }

    private bool OnGoBack()
    {
        if (!goBacking) return false;

        Vector3 dir = lastStopPoint - transform.position;
        dir.y = 0;

        float dist = dir.magnitude;
        // Within 1 unit of the anchor the return is finished, and the other behaviours run in the
        // same frame.
        if (dist < 1) 
        {
            goBacking = false;
            return false;
        }

        //回去再华丽转身啊
        motor.movementTarget = lastStopPoint;
        motor.facingDirection = motor.movementDirection;

        return true;
    }

    private bool OnIdle()
    {
        motor.movementDirection = Vector3.zero;
        return true;
    }

    private void OnInput(ref POINTER_INFO ptr)
    {
        if (!running) return;

        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            // A press starts a new drag gesture; touchTarget is cleared so an enemy touched
            // earlier doesn't stop the new path.
            isPolling = true;
            touchTarget = false;

            rePath = true;

            //响应 touch begin 显示出操作范围
            if (!ring)
            {
                // Hides the ring of every player unit, this one included, then shows only this
                // one, so one unit is selected at a time.
                PVEPlayerUnitCtrl[] allCtrls = GameObject.FindObjectsOfType(typeof(PVEPlayerUnitCtrl)) as PVEPlayerUnitCtrl[];
                foreach (PVEPlayerUnitCtrl c in allCtrls) {
                    c.ShowRing(false);
                }

                ShowRing(true);
                SoundManager.Instance.PlayTouchUnit(audio, unitInfo.prototypeId, unitInfo.model);
            }
        }
        else if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG || 
                 ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE)
        {
            // NO_CHANGE events are ignored; only real drags add points.
            if (ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE) return;

            if (!isPolling) return;
            if (rePath) {
                CleanPath();
                rePath = false;
            }

            RaycastHit enemyHitInfo;
            // An enemy under the finger becomes the target, and the ground ray below can still add
            // a point in the same event.
            if (Physics.Raycast(ptr.ray, out enemyHitInfo, Mathf.Infinity, 1 << BattleLayer.EnemyLayer))
            {
                //fix 描边当前单个有效
                UnitHighlightCtrl hiLight = enemyHitInfo.transform.GetComponentInChildren<UnitHighlightCtrl>();
                if (hiLight != null) {
                    hiLight.OnStay();
                }

                attackTarget = enemyHitInfo.collider.GetComponent<PVEUnitCtrl>();
                touchTarget = true;
            }

            RaycastHit hitInfo;
            if (Physics.Raycast(ptr.ray, out hitInfo, Mathf.Infinity, 1 << BattleLayer.GroundLayer))
            {
                //防止点在自己身上无法移动
                RaycastHit armyHitInfo;
                // Skips points while the finger is still over this unit's own colliders, so the
                // path starts where the drag leaves the unit.
                if (Physics.Raycast(ptr.ray, out armyHitInfo, Mathf.Infinity, 1 << BattleLayer.ArmyLayer))
                {
                    if (armyHitInfo.collider.transform.IsChildOf(transform))
                    {
                        return;
                    }
                }

                RaycastHit obstacleInfo;
                // An unfiltered ray whose first hit is tagged obstacle ends the gesture; later
                // drag events add nothing until the next press.
                if (Physics.Raycast(ptr.ray, out obstacleInfo, Mathf.Infinity))
                {
                    if (obstacleInfo.collider.CompareTag("obstacle"))
                    {
                        isPolling = false;
                        return;
                    }
                }

                if (pollPoints.Count == 0)
                {
                    pollPoints.Add(new Vector3(hitInfo.point.x, 0, hitInfo.point.z));
                    return;
                }

                Vector3 prevPoint = pollPoints[pollPoints.Count - 1];
                float dist = Vector3.Distance(prevPoint, hitInfo.point);
                // A new point must be more than 1 unit from the last one. Smoothing is then redone
                // over all points with MaxPoint at 5 per point, e.g. 20 for 4 points.
                if (dist > 1.0f)
                {
                    pollPoints.Add(new Vector3(hitInfo.point.x, 0, hitInfo.point.z));

                    //平滑之
                    this.pathSmooth.MaxPoint = pollPoints.Count * 5;
                    pathPoints = pathSmooth.SmoothPoint(pollPoints);
                }

                // A usable new path cancels a return to the anchor so that OnFollowPath can take
                // over.
                if (goBacking && pathPoints.Count > 1) 
                {
                    goBacking = false;
                }
            }
        }
        else
        {
            // Release and other events end the gesture but keep the path for the unit to follow;
            // an enemy under the finger becomes the touched target.
            rePath = false;
            isPolling = false;

            RaycastHit hitInfo;
            if (Physics.Raycast(ptr.ray, out hitInfo, Mathf.Infinity, 1 << BattleLayer.EnemyLayer))
            {
                attackTarget = hitInfo.collider.GetComponent<PVEUnitCtrl>();
                touchTarget = true;
            }

            //clean路径在开始追的时候清除，这样可以不堵塞移动的流畅性
        }
    }

    private void CleanPath()
    {
        nextPathIndex = 0;
        pathPoints.Clear();
        pollPoints.Clear();

        playMovingAudio = false;
        pathRender.SetVertexCount(0);
    }

    private void RenderPath()
    {
        int pathIndex = 0;

        // Draws from the waypoint just left to the end. With nextPathIndex 3 and 10 points, points
        // 2 to 9 become 8 vertices; at index 0 it starts at point 0.
        int nextIndex = Mathf.Clamp(nextPathIndex - 1, 0, pathPoints.Count);

        pathRender.SetVertexCount(0);
        while (nextIndex < pathPoints.Count)
        {
            Vector3 point = pathPoints[nextIndex];
            nextIndex++;

            pathRender.SetVertexCount(pathIndex + 1);
            pathRender.SetPosition(pathIndex++, point);
        }
    }

    public virtual void ShowRing(bool enable)
    {    
        ring = enable;
    }

    private bool Firing(PVEUnitCtrl target)
    {
        // Applies only while the weapon delay after the last shot runs: the unit holds still and
        // keeps facing the target.
        if (!InFire) return false;
        if (target == null) return false;

        motor.movementDirection = Vector3.zero;

        Vector3 dir = target.transform.position - transform.position;
        dir.y = 0;
        dir.Normalize();

        motor.facingDirection = dir;

        return true;
    }

    private bool InFire
    {
        get 
        {
            // True for weapon.Delay seconds after a shot: a last shot at 10 with Delay 0.5 gives
            // true until 10.5.
            return Time.time < lastPunchTime + weapon.Delay;
        }
    }

    private void DoAttack(PVEUnitCtrl target)
    {
        motor.movementDirection = Vector3.zero;

        Vector3 dir = target.transform.position - transform.position;
        dir.y = 0;

        float dist = dir.magnitude;
        dir /= dist;

        // The unit turns to the target even when it can't fire yet, so aiming can succeed on a
        // later frame.
        motor.facingDirection = dir;

        //无法击中的盲区距离
        if (InBlindRange(dist)) return;

        //未瞄准目标
        if (!AimingAt(target)) return;

        //press stay 攻击间隔控制
        if (Time.time > lastPunchTime + punchDuration)
        {
            // Fires at most once per punchDuration, counted from the previous shot.
            Fire(target);
            lastPunchTime = Time.time;
        }
    }

    /// <summary>
    /// Base units always count as aimed; group units override this with a facing cone.
    /// </summary>
    public virtual bool AimingAt(PVEUnitCtrl target) 
    {
        return true;
    }

    private bool InBlindRange(float dist)
    {
        // Targets closer than attackBlindRange are not fired at.
        if (dist < unitInfo.attackBlindRange) 
        {
            return true;
        }

        return false;
    }

    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        //filter ground
        if (hit.gameObject.layer == BattleLayer.GroundLayer) 
        {
            return;
        }

        // Any collision other than with the ground aborts the path, makes the current spot the
        // anchor and pushes the unit opposite its horizontal movement.
        Debug.LogWarning(" get it " + hit.collider.name);
        CleanPath();

        lastStopPoint = transform.position;

        Vector3 dir = new Vector3(hit.moveDirection.x, 0.0f, hit.moveDirection.z);
        motor.movementDirection = dir * -1;
    }
}
