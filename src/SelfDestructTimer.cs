using UnityEngine;

namespace EvviTro
{
    /// <summary>
    /// Destroys the object this distraction is attached to after a set amount of time.
    /// </summary>
    public class SelfDestructTimer : MonoBehaviour
    {
        [SerializeField] private float time = 5f;

        // Start is called once before the first execution of Update after the MonoBehaviour is created
        private void Start()
        {
            // Scheduled once at start; changing time afterwards has no effect.
            Destroy(gameObject, time);
        }
    }
}
