// Stand-in for the engine's 2D physics (UnityEngine): circle colliders that all act as triggers.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        internal readonly HashSet<Collider2D> ignored = new HashSet<Collider2D>();
    }

    /// <summary>
    /// The radius is in world units; scale is not applied.
    /// </summary>
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 position => transform.position;
        public void MovePosition(Vector2 position) => transform.position = new Vector3(position.x, position.y, transform.position.z);
    }

    public static class Physics2D
    {
        private static List<(Collider2D older, Collider2D newer)> contacts = new List<(Collider2D, Collider2D)>();

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            collider1.ignored.Add(collider2);
            collider2.ignored.Add(collider1);
        }

        /// <summary>
        /// One step: enter when a pair starts touching, stay on each later step, exit when it stops
        /// or a collider is disabled or destroyed.
        /// </summary>
        internal static void Step()
        {
            List<CircleCollider2D> all = Engine.Objects.SelectMany(o => o.components.OfType<CircleCollider2D>()).Where(c => c.enabled).OrderBy(c => c.id).ToList();
            var touching = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    CircleCollider2D a = all[i], b = all[j];
                    if (a.gameObject != b.gameObject && !a.ignored.Contains(b)
                        && ((Vector2)a.transform.position - (Vector2)b.transform.position).magnitude <= a.radius + b.radius)
                    {
                        touching.Add((a, b));
                    }
                }
            }
            foreach (var pair in contacts.Except(touching).ToList())
            {
                Tell(pair, "OnTriggerExit2D");
            }
            List<(Collider2D, Collider2D)> before = contacts;
            contacts = touching;
            foreach (var pair in touching)
            {
                Tell(pair, before.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
        }

        // The object whose collider is newer hears first.
        private static void Tell((Collider2D older, Collider2D newer) pair, string message)
        {
            if (pair.newer.gameObject)
            {
                pair.newer.gameObject.SendMessage(message, pair.older);
            }
            if (pair.older.gameObject)
            {
                pair.older.gameObject.SendMessage(message, pair.newer);
            }
        }
    }
}
