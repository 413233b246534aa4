/*
 * Spawns enemy prefabs at random NavMesh points around this object, with the spawn interval and
 * population cap read from Manager's AnimationCurves at the seconds since this spawner started.
 * Each spawn raises Manager.currentEnemyCount, and Enemy.OnDestroy lowers it.
 */
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

namespace EvviTro
{
    public class EnemySpawner : MonoBehaviour
    {
        [Header("Enemy Prefabs")]
        [SerializeField] private GameObject enemy;
        [SerializeField] private GameObject burstEnemy;
        [SerializeField] private GameObject bigEnemy;
        [Header("Variables")]
        [SerializeField] private float spawnRadius;
        /// <summary>
        /// spawnTimer counts time since the last spawn attempt, while timer is the total elapsed
        /// time used as the curve input.
        /// </summary>
        private float spawnTimer;

        private float timer;

        void Update()
        {
            spawnTimer += Time.deltaTime;
            timer += Time.deltaTime;

            // The spawnRate curve gives the seconds between spawn attempts at the current elapsed
            // time.
            if (spawnTimer > Manager.instance.spawnRate.Evaluate(timer))
            {
                if(Manager.instance.currentEnemyCount < Manager.instance.enemyLimit.Evaluate(timer))
                {
                    SpawnEnemy();
                }
                // Subtracting instead of zeroing keeps the leftover time; with an interval of 2, a
                // spawnTimer of 2.1 becomes 0.1. The attempt is used up even when the cap blocks
                // the spawn.
                spawnTimer -= Manager.instance.spawnRate.Evaluate(timer);
            }
        }

        private void SpawnEnemy()
        {
            if(RandomPoint(transform.position, spawnRadius, out Vector2 point))
            {
                // The upper bound is exclusive, so the result is 0 to 4: the basic enemy has 3/5
                // odds, and the burst and big enemies have 1/5 each.
                int randnum = Random.Range(0, 5);
                switch (randnum)
                { 
                    case 0:
                    case 1:
                    case 2:
                        Instantiate(enemy, point, Quaternion.identity);
                        break;
                    
                    case 3:
                        Instantiate(burstEnemy, point, Quaternion.identity);
                        break;
                    
                    case 4:
                        Instantiate(bigEnemy, point, Quaternion.identity);
                        break;

                        
                }
                // The count rises only when a NavMesh point was found.
                Manager.instance.currentEnemyCount++;
            }
        }
        // Calculation parts of this was generously provided by: https://discussions.unity.com/t/solved-find-random-spawning-point-in-navmesh-radius/927230/2
        bool RandomPoint(Vector2 center, float range, out Vector2 result)
        {
            // This tries up to 30 random points within range; SamplePosition snaps to NavMesh
            // within 1 unit, and if all attempts miss it returns false with a zero result.
            for (int i = 0; i < 30; i++)
            {
                Vector2 randomPoint = center + Random.insideUnitCircle * range;
                NavMeshHit hit;
                if (NavMesh.SamplePosition(randomPoint, out hit, 1.0f, NavMesh.AllAreas))
                {
                    result = hit.position;
                    return true;
                }
            }
            result = Vector2.zero;
            return false;
        }
    }
}
