/*
 * Moves its object downward at one unit per second each frame, using Translate in local space.
 */
using UnityEngine;

namespace EvviTro
{
    public class EnemyPlaceholderScript_DeleteMe : MonoBehaviour
    {
        private float speed = 1f;
        void Start()
        {
            
        }

        void Update()
        {
            transform.Translate(Vector2.down * speed * Time.deltaTime);
        }
    }
}
