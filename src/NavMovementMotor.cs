/*
 * Moves a CharacterController along paths from a NavMeshAgent that neither moves nor rotates the
 * object itself. Setting movementTarget asks the agent for a path at most once per checkDuration
 * and copies its desired velocity, normalized and flattened, into direction. Update then moves the
 * controller by direction times the unit's MoveSpeed. It turns the unit toward facingDirection, or
 * toward direction when facingDirection is zero.
 */
using UnityEngine;

public class NavMovementMotor : MonoBehaviour
{
	//the direction the unit is facing
	public Vector3 facingDirection;
		//the direction the character should move towards
	public Vector3 direction;
	public float rotateSpeed=4.5f;
	public Vector3 target;
	float checkDuration = 0.5f;
	float lastCheckDestTime;
	NavMeshAgent agent;
    public PVEUnitCtrl unitCtrl;
    CharacterController character;
    public bool running;
    public float curSpeed;//debug

	void Awake()
	{
        character = GetComponent<CharacterController>();
		agent = GetComponentInChildren<NavMeshAgent>();
        // The agent only plans: position and rotation change through the CharacterController and
        // FaceIt, with zero radius and no avoidance. It starts disabled until OnEnable.
        agent.updatePosition = false;
        agent.updateRotation = false;
        agent.radius = 0;
		agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
		agent.enabled = false;
	}

	void OnEnable()
	{
        unitCtrl = GetComponentInChildren<PVEUnitCtrl>();
        // Units whose info name starts with "timer" keep the agent disabled, so SetDest returns
        // early and they move only by a directly set movementDirection.
        if (!unitCtrl.unitInfo.name.StartsWith("timer"))
            agent.enabled = true;
		lastCheckDestTime = Time.time;
        running = true;
	}

    void OnDisable()
    {
        agent.enabled = false;
        running = false;
    }

    public Vector3 movementTarget
    {
        set
        {
			SetDest(value);
        }

    }

    public Vector3 movementDirection
    {
        get { return direction; }
        set
        {
            direction = value;
            // A zero direction also drops the agent's current path, provided the object is active
            // and the agent enabled.
            if (direction == Vector3.zero && gameObject.active && agent.enabled)
            {
                agent.ResetPath();
            }
        }

    }

    void SetDest(Vector3 target)
    {
        if (!agent.enabled)
            return;
		// Repathing is throttled: with checkDuration 0.5 and the last check at 1.0, a call at 1.2
		// reuses the path and a call at 1.6 requests a new one.
		if (Time.time > lastCheckDestTime + checkDuration)
		{
			lastCheckDestTime = Time.time;
			if (agent.destination != target)
			{
				agent.SetDestination(target); //agent force update destination
			}
		}
        // While a path is still being computed, the previous direction is kept.
        if (!agent.pathPending)
        {
            direction = agent.desiredVelocity.normalized;
            direction.y = 0;
        }

    }

	void Update()
	{
        if (!running)
            return;
        //update heading direction
        Vector3 moveDirec = direction;
        curSpeed = unitCtrl.unitInfo.MoveSpeed;

		// Distance per second is MoveSpeed times the length of direction; from SetDest that length
		// is at most 1 after normalizing and zeroing y.
		character.Move (moveDirec * Time.deltaTime * unitCtrl.unitInfo.MoveSpeed);

        Vector3 moveDirec2 = facingDirection; 
        //if movement motor facing direction is 0
        if (moveDirec2 == Vector3.zero)
            //move towards direction
            moveDirec2 = moveDirec;
        // direction towards movement
        if (moveDirec2 != Vector3.zero)
            unitCtrl.FaceIt(moveDirec2, rotateSpeed);
	}
}
