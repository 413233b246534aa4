/*
 * Gives each enemy a score value. On entering a CaptureZone-tagged trigger it awards score times
 * 100 to Manager, shows a progress popup, disables its collider and passes control to
 * agentMovement.OnCapture. OnDestroy lowers Manager's live enemy count.
 */
using TMPro;
using UnityEngine;

namespace EvviTro
{
    public class Enemy : MonoBehaviour
    {
        [SerializeField] private int score = 1;
        [SerializeField] private AgentMovement agentMovement;
        [SerializeField] private GameObject scorePopup;

        public int GetScore()
        {
            return score;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.tag == "CaptureZone")
            {

                CaptureZone zone = other.gameObject.GetComponent<CaptureZone>();
                Manager.instance.score += score * 100;
                GameObject popup = Instantiate(scorePopup, transform.position, Quaternion.identity);
                // The two ints add before string concatenation, so zone score 15, enemy score 3
                // and threshold 20 show "18/20".
                popup.GetComponentInChildren<TMPro.TMP_Text>().text = zone.score+score+"/"+zone.threshold;
                // Disabling the collider stops this enemy from triggering the zone again after
                // capture.
                GetComponent<Collider2D>().enabled = false;

                agentMovement.OnCapture(other.gameObject, transform);
            }
        }

        private void OnDestroy()
        {
            // This pairs with the increment in EnemySpawner.SpawnEnemy.
            Manager.instance.currentEnemyCount--;
        }
    }
}
