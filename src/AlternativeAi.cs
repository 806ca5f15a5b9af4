/*
 * Moves a character toward the ground point last clicked with the left mouse button. Update casts
 * a ray from the main camera against the ground layer, hands the hit point to the NavMeshAgent as
 * its destination, and takes the agent's desired velocity, flattened and normalized, as
 * movementDirection. LateUpdate then moves the CharacterController itself and writes the resulting
 * position back to the agent, because Start has switched off the agent's own position and rotation
 * updates.
 */
using UnityEngine;

public class PVEAICtrl : MonoBehaviour
{
	public bool runAway = false;
	
	private bool patrol = false;
	private bool patrolPath = false;
	private bool running = false;
	
	public GameObject priorityTarget;
	private GameObject hitTarget;
	private GameObject inspTarget;
	private GameObject followTarget;
	
	public Vector3 avoidPosition;
	private Vector3[] patrolPoints;
	private Vector3[] patrolPathPoints;
	
	private int nextPatrolPoint = 0;
	private int nextPatrolPathPoint = 0;
	
	private float lastFireTime = 0f;

	float attackRange = 5f;
	float followOffset = 3f;
	float firePeriod = 3f;
	PVEAIState aiState = PVEAIState.Idle;

	NavMeshAgent agent;
	float lastScanTargetTime = 0;
	CharacterController character;

	Animation animation;

	public Vector3 movementDirection;
	
	public Vector3 facingDirection;

	void Awake()
	{
		agent = GetComponentInChildren<NavMeshAgent>();
		character = GetComponent<CharacterController>();
		animation = GetComponentInChildren<Animation>();
	}

	// Use this for initialization
	void Start () 
	{
		AnimationSetup();
		
		// With both flags off the agent only plans a path, so LateUpdate has to set nextPosition
		// every frame to keep the agent in step with the character.
		agent.updatePosition = agent.updateRotation = false;
	}

	void AnimationSetup()
	{
		animation["idle"].layer = -1;
		animation["idle"].wrapMode = WrapMode.Loop;
		
		animation["move"].layer = -1;
		animation["move"].wrapMode = WrapMode.Loop;
		
		animation["attack"].layer = 2;
		animation["attack"].wrapMode = WrapMode.Once;
		
		animation.CrossFade("idle", 0.1f, PlayMode.StopAll);
	}
	
	void UpdateAnimationBlend()
	{
		// Only the horizontal part counts, and since movementDirection is normalized the speed is
		// at most 1; the 0.1 threshold just separates moving from standing.
		Vector3 delta = movementDirection; delta.y = 0;
		float speed = delta.magnitude;
		
		if(speed > 0.1f)
		{
			animation.CrossFade("move");
		}
		else
		{
			animation.CrossFade("idle");
		}
	}

	void LateUpdate()
	{
		character.Move( movementDirection * Time.deltaTime * 3f);
		agent.nextPosition = agent.transform.position;
		
		Vector3 faceDir = this.facingDirection;
		// A non-zero facingDirection takes priority; when it is zero the movement direction is
		// used instead, and if both are zero the rotation stays as it is.
		if(faceDir == Vector3.zero)
		{
			faceDir = movementDirection;
		}
		
		if(faceDir != Vector3.zero)
		{
			Quaternion next = transform.rotation  * Quaternion.FromToRotation(transform.forward, faceDir);
			transform.rotation = Quaternion.Slerp(transform.rotation, next, Time.deltaTime * 10);
		}
	}
	
	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
            Ray ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);

            RaycastHit hit;
			// Only hits on the ground layer count, so clicks on anything else leave the
			// destination unchanged.
			if(Physics.Raycast(ray, out hit, Mathf.Infinity, 1<<BattleLayer.GroundLayer))
			{
				agent.destination = hit.point;
				dest = hit.point;
				Debug.DrawLine(Camera.mainCamera.transform.position, hit.point, Color.red, 1.5f);
			}
		}

		movementDirection = agent.desiredVelocity.normalized; movementDirection.y = 0;
		UpdateAnimationBlend();
	}

	public Vector3 dest;
}

public enum PVEAIState 
{
	Idle,
	Run,
	Pursue,
	Attack,
	Defend,
	Block,
}
