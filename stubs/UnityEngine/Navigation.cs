// Stand-in for the Unity engine: navigation without a mesh. The agent's path is the straight line to
// its destination: desiredVelocity points there at its speed until it is within stoppingDistance
// (remainingDistance and hasPath follow). The game's motors move the transform from it.
namespace UnityEngine
{
	public partial class NavMeshAgent : Behaviour
	{
		Vector3 m_Destination;
		bool m_HasPath;
		public Vector3 destination { get { return m_Destination; } set { SetDestination(value); } }
		public bool SetDestination(Vector3 target) { m_Destination = target; m_HasPath = true; return true; }
		public void ResetPath() { m_Destination = transform.position; m_HasPath = false; }
		public bool pathPending { get { return false; } }
		public float speed { get; set; } = 3.5f;
		public float stoppingDistance { get; set; }
		public float remainingDistance { get { return m_HasPath ? Flat(m_Destination - transform.position).magnitude : 0f; } }
		public bool hasPath { get { return m_HasPath && remainingDistance > stoppingDistance; } }
		public Vector3 desiredVelocity { get { return hasPath ? Flat(m_Destination - transform.position).normalized * speed : Vector3.zero; } }
		public Vector3 velocity { get; set; }
		public float radius { get; set; } = 0.5f;
		public bool updatePosition { get; set; } = true;
		public Vector3 nextPosition { get; set; }
		public bool updateRotation { get; set; } = true;
		public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;

		static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0f, v.z); }
	}
}
