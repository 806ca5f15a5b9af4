/*
 * Moves a unit with its CharacterController while a NavMeshAgent only plans the route. Callers
 * either set movementTarget, which asks the agent for a steering direction, or set
 * movementDirection directly; Update then moves along that direction at the unit's MoveSpeed and
 * turns the unit through FaceIt toward facingDirection, or toward the movement direction when none
 * is set.
 */
using UnityEngine;

public class PVPNavMovementMotor : MonoBehaviour
{
    /// <summary>
    /// Minimum seconds between destination updates sent to the agent.
    /// </summary>
    public float checkDuration = 0.5f;

    /// <summary>
    /// Direction the unit turns to; zero means turn toward the movement direction.
    /// </summary>
    public Vector3 facingDirection;
    public Vector3 direction;
    public Vector3 target;
    
    private float lastCheckDestTime;
    private NavMeshAgent agent;
    private PVPUnitCtrl unitCtrl;
    
    private CharacterController character;
    
    private bool running;
    
    private void Awake()
    {
        character = GetComponent<CharacterController>();
        agent = GetComponentInChildren<NavMeshAgent>();
        // The agent does not move or rotate the object itself; only its desiredVelocity is read.
        agent.updatePosition = false;
        agent.updateRotation = false;
    }

    private void OnEnable()
    {
        running = true;
        
        unitCtrl = GetComponentInChildren<PVPUnitCtrl>();
    }

    private void OnDisable()
    {
        running = false;
    }
    
    public Vector3 movementTarget {
        set { 
            SetDest(value);
        }
    }
    
    public Vector3 movementDirection {
        get { 
            return direction;
        }
        set { 
            direction = value;
            // Setting zero also drops the agent's path so no old route is followed later.
            if (direction == Vector3.zero && gameObject.active && agent.enabled) {
                agent.ResetPath();
            }
        }
    }
    
    /// <summary>
    /// Destination changes reach the agent at most once per checkDuration, but direction is taken
    /// again on every call from the agent's current steering, flattened to the ground.
    /// </summary>
    private void SetDest(Vector3 target)
    {
        if (Time.time > lastCheckDestTime + checkDuration) {
            lastCheckDestTime = Time.time;
            if (agent.destination != target) {
                agent.destination = target;
            }
        }
        direction = agent.desiredVelocity.normalized;
        direction.y = 0f;
    }

    private void Update()
    {
        if (!running) {
                return;
        }
        
        Vector3 dir = direction;
        
        // Moves without regard to facing; with direction zero the unit stays put.
        character.Move(dir * Time.deltaTime * unitCtrl.unitInfo.MoveSpeed);

        Vector3 faceDir = facingDirection;
        if (faceDir == Vector3.zero) {
            faceDir = dir;
        }
        // LookRotation needs a non-zero vector, so the unit keeps its rotation when standing still
        // with no facing.
        if (faceDir != Vector3.zero) {
            unitCtrl.FaceIt(Quaternion.LookRotation(faceDir, Vector3.up));
        }
    }
}
