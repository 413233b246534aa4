using UnityEngine;
using UnityEngine.AI;

namespace EvviTro
{
    /// <summary>
    /// The enemy's navigation. It sleeps where it spawned until a distraction touches it, then
    /// chases that distraction's owner; once captured it walks to the zone's centre and sleeps.
    /// </summary>
    [RequireComponent(typeof(NavMeshAgent))]
    public class AgentMovement : MonoBehaviour
    {
        private NavMeshAgent agent;
        private SpriteAnimator spriteAnimator;
        private Transform target;
        private bool captured;
        private Vector2 restPoint;

        private void Awake()
        {
            agent = GetComponent<NavMeshAgent>();
            spriteAnimator = GetComponent<SpriteAnimator>();
            spriteAnimator.state = AnimationState.NPCSleep;
        }

        private void Update()
        {
            if (target)
            {
                // The owner keeps moving, so the destination follows it every frame.
                agent.SetDestination(target.position);
            }
            else if (captured && (Vector2)transform.position == restPoint)
            {
                spriteAnimator.state = AnimationState.NPCSleep;
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            Distraction distraction = other.GetComponent<Distraction>();
            if (distraction == null || captured)
            {
                return;
            }

            // A later distraction re-targets the chase to its own owner.
            target = distraction.owner.transform;
            spriteAnimator.state = AnimationState.NPCChase;
            if (distraction.attractEffect)
            {
                Instantiate(distraction.attractEffect, transform.position, Quaternion.identity);
            }
        }

        public void OnCapture(GameObject zone, Transform enemy)
        {
            captured = true;
            target = null;
            restPoint = zone.transform.position;
            agent.SetDestination(restPoint);
        }
    }
}
