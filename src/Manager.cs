/*
 * A persistent singleton, built from the Resources prefab "Manager" on first access and kept
 * across scenes, holding score, the live enemy count, spawn curves and registered players. Update
 * polls GameOver every frame, which raises OnGameOver once two or more players have gotHit set.
 * UpdateHighscore writes score to PlayerPrefs when it beats the stored value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EvviTro
{
    public class Manager : MonoBehaviour
    {
        public float score;
        // Use the below to track concurrent enemies (for a cap and height)
        public int currentEnemyCount;
        public string highscoreKey = "Highscore";


        /// <summary>
        /// EnemySpawner evaluates both curves at seconds since it started: spawnRate gives the
        /// interval between spawns and enemyLimit gives the cap on live enemies.
        /// </summary>
        public AnimationCurve spawnRate;
        public AnimationCurve enemyLimit;
        public float captureZoneSize;
        public List<PlayerMovement> players = new List<PlayerMovement>();
        public event Action OnGameOver;

        // Singleton
        private static Manager _instance;
        public static Manager instance
        {
            get
            {
                // A destroyed instance compares as false here, so a fresh one is loaded.
                if (!_instance)
                {
                    // The root of the instantiated prefab is marked DontDestroyOnLoad, so the
                    // whole hierarchy survives scene changes.
                    _instance = Instantiate(Resources.Load<GameObject>("Manager")).GetComponentInChildren<Manager>();
                    DontDestroyOnLoad(_instance.transform.root.gameObject);
                }
                return _instance;
            }
        }

        private void Update()
        {
            GameOver();
        }

        public bool GameOver()
        {
            int PlayersHit = 0;
            foreach (PlayerMovement player in players)
            {
                if (player.gotHit)
                {
                    PlayersHit++;
                }
            }

            // For example, two of two players hit returns true and raises the event.
            if (PlayersHit >= 2)
            {

                OnGameOver?.Invoke();
                // Clearing the list keeps the event from firing again on later frames until
                // players register again.
                players.Clear();
                return true;
            }
            return false;
        }

        public void UpdateHighscore()
        {
            float highscore = 0;
            // With no saved key the stored value counts as 0, so any positive score is written.
            if (PlayerPrefs.HasKey(highscoreKey))
            {
                highscore = PlayerPrefs.GetFloat(highscoreKey);
            }

            if (score > highscore)
            {
                PlayerPrefs.SetFloat(highscoreKey, score);
                // Save writes the preference to disk right away.
                PlayerPrefs.Save();
            }
        }

    }
}
