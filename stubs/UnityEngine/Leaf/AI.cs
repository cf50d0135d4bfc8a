// Stand-in for Unity's UnityEngine.AI NavMeshAgent and NavMeshPath: no navigation mesh; a path is the straight
// line from the agent to the target. The agent holds its settings and moves nothing (the game moves the
// character itself with updatePosition off).
namespace UnityEngine.AI
{
	public sealed class NavMeshPath
	{
		public Vector3[] corners { get; internal set; } = new Vector3[0];
	}

	public class NavMeshAgent : Behaviour
	{
		public bool autoBraking { get; set; } = true;
		public float stoppingDistance { get; set; }
		public bool updatePosition { get; set; } = true;
		public bool updateRotation { get; set; } = true;
		public bool isStopped { get; set; }
		public Vector3 destination { get; set; }
		public Vector3 nextPosition { get; set; }

		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			Vector3 start = updatePosition ? transform.position : nextPosition;
			path.corners = new Vector3[] { start, targetPosition };
			return true;
		}
	}
}
