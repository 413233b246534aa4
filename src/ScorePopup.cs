using UnityEngine;
using TMPro;
using DG.Tweening;

namespace EvviTro
{
    /// <summary>
    /// Displays a floating score popup in the world that
    /// moves upward and disappears after a set time.
    /// </summary>
    public class ScorePopup : MonoBehaviour
    {
        // === Serialized Fields ===

        [SerializeField] private float timeOnScreen = 0;

        // === Private Fields ===

        private float timer = 0;
        
        // === Unity Methods ===

        /// <summary>
        /// Moves the popup upward and destroys it once its lifetime expires.
        /// </summary>
        void Update()
        {
            // Move upward
            Vector2 pos = new Vector2(transform.position.x, transform.position.y + Time.deltaTime);
            // Rises one world unit per second regardless of frame rate.
            transform.position = pos;

            timer += Time.deltaTime;

            // Destroy after being on screen for x amount of time
            if (timer >= timeOnScreen)
            {
                Destroy(gameObject);
            }
        }
    }
}
