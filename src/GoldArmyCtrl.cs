/*
 * Lets the player drag a path on the ground for an army group and then walks the group along it.
 * Drag input samples ground hits into wayPoints spaced more than minPollDistance apart, and
 * PathSmooth turns them into smoothPoints. Releasing switches curState to PathMoving. Each Update
 * draws the remaining path with the LineRenderer and, while PathMoving, moves the
 * CharacterController toward smoothPoints[moveIndex], advancing on arrival. Reaching the end or
 * touching a non-ground collider clears the path and returns to Idle, and all child ArmyPivotCtrl
 * pivots are turned and animated together.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GoldArmyCtrl : MonoBehaviour
{
    private float lastPoliceTime = 0;

    public enum State
    {
        Idle,
        PathMoving,
    }
    public State curState = State.Idle;

    private float minPollDistance = 1;

    // Path
    private List<Vector3> wayPoints = new List<Vector3>();
    private List<Vector3> smoothPoints = new List<Vector3>();
    private PathSmooth pathSmooth = new PathSmooth();
    // Raycast
    private bool correctPath = false;
    private RaycastHit hit;
    // MoveIndex
    private int moveIndex = 0;
    // Render
    private LineRenderer pathRender;
    // Control
    private CharacterController character;
    private UIButton3D btn;
    // Army

    protected ArmyPivotCtrl[] armyPivots;
    private PVEArmyStateCtrl stateCtrl;
    protected ArmyPivotCtrl centerPivot;

    void Awake()
    {
        character = GetComponent<CharacterController>();
        pathRender = GetComponent<LineRenderer>();
        // If several children are marked center, the last one found becomes centerPivot.
        armyPivots = GetComponentsInChildren<ArmyPivotCtrl>();
        foreach (ArmyPivotCtrl pivotCtrl in armyPivots)
        {
            if (pivotCtrl.center)
            {
                centerPivot = pivotCtrl;
            }
        }
    }

    void Start()
    {
        btn = gameObject.AddComponent<UIButton3D>();
        btn.SetInputDelegate(OnInput);
    }

    void Update()
    {
        PathMoving();
    }

    void PathMoving()
    {
        pathRender.SetVertexCount(0);

        // Drawing starts one point behind the current target so the segment being walked stays
        // visible; with moveIndex 3 it draws from smoothPoints[2], and with moveIndex 0 the clamp
        // keeps it at 0.
        int index = Mathf.Clamp(moveIndex - 1, 0, smoothPoints.Count);
        int findex = 0;

        while (index < smoothPoints.Count)
        {
            Vector3 wayPoint = smoothPoints[index++];
            // track elevation
            wayPoint.y = 0.1f;
            // The vertex count is grown by one before each SetPosition so the index is always in
            // range.
            pathRender.SetVertexCount(findex + 1);
            pathRender.SetPosition(findex++, wayPoint);
        }

        Vector3 moveDirection = Vector3.zero;
        if (curState == State.PathMoving)
        {
            if (moveIndex < smoothPoints.Count)
            {
                PlayAnim("move");
                moveDirection = smoothPoints[moveIndex] - transform.position;
                moveDirection.y = 0;

                // way point
                if (moveDirection.sqrMagnitude < 0.1f)
                {
                    moveIndex++;
                    if (moveIndex < smoothPoints.Count)
                    {
                        moveDirection = smoothPoints[moveIndex] - transform.position;
                        moveDirection.y = 0;
                    }
                    else
                    {
                        ResetPath();
                        curState = State.Idle;
                        PlayAnim("idle");
                    }
                }
                // Scaled to 4.5 units per second here and by deltaTime below; in Idle
                // moveDirection stays zero, so Move and TurnTowards receive a zero vector.
                moveDirection = moveDirection.normalized;
                moveDirection *= 4.5f;
            }
            else
            {
                ResetPath();
                curState = State.Idle;
                PlayAnim("idle");
            }
        }

        moveDirection *= Time.deltaTime;

        character.Move(moveDirection);
        // TurnTowards reads the controller's velocity after Move rather than this argument.
        TurnTowards(moveDirection);
    }

    void OnInput(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            // Pressing or tapping clears correctPath, so the next drag over a moving army wipes
            // its old path once.
            case POINTER_INFO.INPUT_EVENT.PRESS:
            case POINTER_INFO.INPUT_EVENT.TAP:
                OnSelect();
                break;

            case POINTER_INFO.INPUT_EVENT.DRAG:
                PollWayPoint(ref ptr);
                break;

            case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
            case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
                OnRelease(ref ptr);
                break;
        }
    }

    void OnSelect()
    {
        correctPath = false;
    }

    void OnRelease(ref POINTER_INFO ptr)
    {
        if (smoothPoints.Count > 0)
        {
            curState = State.PathMoving;
        }

        int layerMask = 1 << BattleLayer.EnemyLayer;
        if (Physics.Raycast(ptr.ray, out hit, float.PositiveInfinity, layerMask))
        {
            PVEUnitCtrlBase unit = hit.collider.GetComponent<PVEUnitCtrlBase>();
            Debug.Log(" GET IT " + curState);
        }
    }

    void PollWayPoint(ref POINTER_INFO ptr)
    {
        if (smoothPoints.Count > 0)
        {
            curState = State.PathMoving;
        }
        int layerMask = 1 << BattleLayer.EnemyLayer;
        if (Physics.Raycast(ptr.ray, out hit, float.PositiveInfinity, layerMask))
        {
            PVEUnitCtrlBase unit = hit.collider.GetComponent<PVEUnitCtrlBase>();
        }

        // The first drag event after a press while moving clears the path, so the new drag
        // replaces it instead of extending it. The next Update finds no points and sets Idle until
        // newly sampled points switch the state back.
        if (curState == State.PathMoving && !correctPath)
        {
            correctPath = true;
            ResetPath();
        }

        // interact with landscape
        int layerMask2 = 1 << BattleLayer.GroundLayer;
        if (Physics.Raycast(ptr.ray, out hit, float.PositiveInfinity, layerMask2))
        {

            RaycastHit hit2;
            // If the same ray also hits one of this army's own colliders, no point is sampled, so
            // dragging over the army adds nothing.
            if (Physics.Raycast(ptr.ray, out hit2, float.PositiveInfinity, 1 << BattleLayer.ArmyLayer)
                && hit2.collider.transform.IsChildOf(transform))
            {
                return;
            }

            // sample
            if (wayPoints.Count == 0)
            {
                wayPoints.Add(new Vector3(hit.point.x, 0, hit.point.z));
            }
            else
            {
                Vector3 lastPoint = wayPoints[wayPoints.Count - 1];
                // The distance uses the raw hit point, including height, against a stored point
                // whose y is 0.
                float dis = Vector3.Distance(lastPoint, hit.point);
                if (dis > minPollDistance)
                {
                    wayPoints.Add(new Vector3(hit.point.x, 0, hit.point.z));
                    // Allows five smoothed points per sampled point, so 4 waypoints allow 20. The
                    // whole list is smoothed again on each new sample, and a lone first point
                    // yields no smoothed path.
                    pathSmooth.MaxPoint = wayPoints.Count * 5;
                    smoothPoints = pathSmooth.SmoothPoint(wayPoints);
                }
            }
        }
    }

    void ResetPath()
    {
        wayPoints.Clear();
        moveIndex = 0;
        smoothPoints.Clear();
    }

    // collide
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Ground contacts are ignored; any other collider stops the army, clears its path and
        // idles it.
        if (hit.gameObject.layer == BattleLayer.GroundLayer)
        {
            return;
        }
        ResetPath();
        curState = State.Idle;
        PlayAnim("idle");
        TurnTowards(hit.moveDirection);
    }

    public void TurnTowards(Vector3 moveDirection)
    {
        Vector3 movement = character.velocity;
        movement.y = 0;
        // Below 0.1 units per second of horizontal speed the pivots keep their current facing.
        if (movement.magnitude > 0.1f)
        {
            foreach (ArmyPivotCtrl pivotCtrl in armyPivots)
            {
                pivotCtrl.transform.forward = movement.normalized;
            }
        }
    }

    public void PlayAnim(string ani)
    {
        foreach (ArmyPivotCtrl pivotCtrl in armyPivots)
        {
            // The loop stops at the first pivot without an Animation, so later pivots in the array
            // are not animated either.
            if (pivotCtrl.animation == null)
            {
                break;
            }
            pivotCtrl.animation.CrossFade(ani);
        }
    }
}
