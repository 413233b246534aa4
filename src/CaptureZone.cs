/*
 * A trigger area that adds up the score of enemies entering it and tracks which players are
 * standing inside. Once the total reaches threshold, it is spent in one of two ways: two players
 * present in Update raise OnAmalgamationTriggered, or an Amalgamation entering resets that body's
 * timer. Both paths zero the total and destroy the held enemies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace EvviTro
{
    public class CaptureZone : MonoBehaviour
    {
        /// <summary>
        /// Static event carrying the players and the zone's position; AmalgamationMovement
        /// subscribes to it.
        /// </summary>
        public static event Action<GameObject[], Vector2> OnAmalgamationTriggered;

        public int score;
        public int threshold = 20;
        /// <summary>
        /// Set when score reaches threshold and cleared when the charge is spent by either path.
        /// </summary>
        private bool aboveThreshold;
        [SerializeField] private List<GameObject> capturedEnemies = new List<GameObject>();
        [SerializeField] private List<GameObject> players = new List<GameObject>();

        public int EnemiesCaptured()
        {
            return capturedEnemies.Count;
        }
        private void OnDisable()
        {
            OnAmalgamationTriggered = null;
        }

        private void Update()
        {
            // For example, once the total has reached 20 and two players stand inside, the merge
            // fires on the next frame.
            if (aboveThreshold && players.Count >= 2)
            {
                // ToArray passes a separate array, which AmalgamationMovement keeps as its
                // players.
                OnAmalgamationTriggered?.Invoke(players.ToArray(), transform.position);
                aboveThreshold = false;
                score = 0;
                foreach (GameObject enemy in capturedEnemies)
                {
                    Destroy(enemy);
                }
                capturedEnemies.Clear();
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.CompareTag("Enemy"))
            {

                // Anything tagged Enemy must carry an Enemy component for this line to work.
                score += other.GetComponent<Enemy>().GetScore();

                if(score >= threshold)
                {
                    aboveThreshold = true;
                }

                capturedEnemies.Add(other.gameObject);
            }

            if(other.gameObject.transform.tag == "Player")
            {
                // Entries are added without a duplicate check; OnTriggerExit2D removes one entry
                // per exit.
                players.Add(other.gameObject);
            }

            if (other.gameObject.transform.tag == "Amalgamation")
            {
                if(aboveThreshold)
                {
                    // Feeding the merged body extends its life instead of starting a new merge.
                    other.gameObject.GetComponent<AmalgamationMovement>().ResetTimer();
                    aboveThreshold = false;
                    score = 0;
                    foreach (GameObject enemy in capturedEnemies)
                    {
                        Destroy(enemy);
                    }
                    capturedEnemies.Clear();
                }
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (players.Contains(other.gameObject))
            {
                // Remove takes out only the first matching entry.
                players.Remove(other.gameObject);
            }
        }
    }
}
