/*
 * Each frame shows the high score stored in PlayerPrefs under Manager's highscoreKey, which reads
 * as 0 if the key has never been saved.
 */
using TMPro;
using UnityEngine;

namespace EvviTro
{
    public class HighscoreUI : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI highScoreCount;

        void Update()
        {
            highScoreCount.SetText(PlayerPrefs.GetFloat(Manager.instance.highscoreKey).ToString());
        }
    }
}
