/*
 * Each frame, asks Manager to update the high score, then shows Manager's current score in a text
 * label.
 */
using UnityEngine;
using TMPro;

namespace EvviTro
{
    /// <summary>
    /// Displays the player's total score.
    /// </summary>
    public class ScoreUI : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI scoreCount;

        private void Update()
        {
            Manager.instance.UpdateHighscore();
            scoreCount.SetText(""+Manager.instance.score);
        }
    }
}
