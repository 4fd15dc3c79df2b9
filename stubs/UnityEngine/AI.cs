// Stand-in for Unity's navigation (UnityEngine.AI): there is no navmesh, the whole world counts as
// walkable and paths are straight lines; an agent moves its transform toward its destination.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public bool hit { get; set; }
    }

    public class NavMeshPath
    {
        internal Vector3[] cornersValue = new Vector3[0];
        public Vector3[] corners { get { return cornersValue; } }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // Every point lies on the (absent) navmesh, so the nearest point is the point itself.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, hit = true };
            return true;
        }
        // The path is the straight line from source to target.
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            if (path == null) return false;
            path.cornersValue = new[] { sourcePosition, targetPosition };
            return true;
        }
    }

    /// <summary>Moves its transform in a straight line toward the destination at its speed, each Update.</summary>
    public class NavMeshAgent : MonoBehaviour
    {
        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool isStopped { get; set; }
        public bool hasPath { get; private set; }
        public Vector3 destination { get; set; }
        public Vector3 velocity { get; set; }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        private void Update()
        {
            if (!hasPath || isStopped || Time.deltaTime <= 0f) { velocity = Vector3.zero; return; }
            Vector3 from = transform.position;
            if (Vector3.Distance(from, destination) <= stoppingDistance) { velocity = Vector3.zero; return; }
            transform.position = Vector3.MoveTowards(from, destination, speed * Time.deltaTime);
            velocity = (transform.position - from) / Time.deltaTime;
        }
    }
}
