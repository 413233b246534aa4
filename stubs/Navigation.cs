// Stand-in for the engine's navigation (UnityEngine.AI): the whole plane is walkable and agents walk straight.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>The whole plane is walkable, so the hit is the point asked for.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        private Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        // Walks straight toward the destination at its speed, stopping on it.
        private void Update()
        {
            if (destination is Vector3 target)
            {
                Vector2 gap = (Vector2)target - (Vector2)transform.position;
                float step = speed * Time.deltaTime;
                transform.position = gap.magnitude <= step ? target : transform.position + (Vector3)(gap.normalized * step);
            }
        }
    }
}
