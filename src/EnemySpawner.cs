/*
 * Runs the configured enemy waves, reusing pre-made inactive enemies where it can. At Start it
 * builds one queue of disabled instances per prefab, keyed by prefab name, and then starts a
 * coroutine that walks the wave list. The coroutine spawns each wave's enemies one at a time at
 * the wave's first waypoint with a random gap between them, and can repeat the whole list. The
 * wave being spawned is exposed so that newly started enemies can read their path from it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    [SerializeField]
    private int poolSize;
    [SerializeField]
    private GameObject[] enemyPrefabs;
    [SerializeField]
    private List<WaveConfigSO> waveConfigs;
    [SerializeField]
    private float timeBetweenWaves = 0f;
    private WaveConfigSO currentWave;
    [SerializeField]
    private bool isLooping = false;

    private Dictionary<string, Queue<GameObject>> objectPools = new Dictionary<string, Queue<GameObject>>();
    private GameObject enemyInstance;

    private void Start()
    {
        InitializeObjectPools();
        StartCoroutine(SpawnEnemyWaves());
        poolSize = enemyPrefabs.Count();
    }

    public WaveConfigSO GetCurrentWave()
    {
        return currentWave;
    }

    private void InitializeObjectPools()
    {
        foreach (GameObject prefab in enemyPrefabs)
        {
            Queue<GameObject> pool = new Queue<GameObject>();
            for(int i =0; i < poolSize; i++) 
            {
                GameObject obj = Instantiate(prefab,transform.position,Quaternion.identity,transform);
                obj.SetActive(false);
                pool.Enqueue(obj);
            }
            // A second prefab with the same name would make Add throw, since the dictionary
            // rejects duplicate keys.
            objectPools.Add(prefab.name, pool);
        }
    }

    public IEnumerator SpawnEnemyWaves()
    {
        do
        {
            foreach (WaveConfigSO wave in waveConfigs)
            {
                currentWave = wave;
                for (int i = 0; i < currentWave.GetEnemyCount(); i++)
                {
                    enemyInstance = null;
                    Queue<GameObject> objectPool;
                    // Falls back to a fresh instance when no pool exists for the drawn prefab or
                    // its queue is empty.
                    if (objectPools.TryGetValue(currentWave.GetEnemyPrefab().name, out objectPool) && objectPool.Count > 0)
                    {
                        enemyInstance = objectPool.Dequeue();
                        enemyInstance.transform.position = currentWave.GetStartingWaypoint().position;
                        enemyInstance.SetActive(true);
                    }
                    else
                    {
                        enemyInstance = Instantiate(currentWave.GetEnemyPrefab(), currentWave.GetStartingWaypoint().position, Quaternion.identity, transform);
                    }
                    yield return new WaitForSeconds(currentWave.GetRandomSpawnTime());
                }
                // This pause comes on top of the spawn delay after the wave's last enemy.
                yield return new WaitForSeconds(timeBetweenWaves);
            }
        } while (isLooping);
    }
}
