/*
 * Describes one wave as an asset: which enemies spawn, the path they follow, their speed and the
 * spacing between spawns.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Wave Config",fileName ="New Wave Config")]
public class WaveConfigSO : ScriptableObject
{
    [SerializeField]
    private List<GameObject> enemyPrefabs;
    [SerializeField]
    private Transform pathPrefab;
    [SerializeField]
    private float enemyMoveSpeed = 5f;
    [SerializeField]
    private float timeBetweenEnemySpawns = 1f;
    [SerializeField]
    private float spawnTimerVariance = 0f;
    [SerializeField]
    private float minimumSpawnTime = 0.2f;

    public int GetEnemyCount()
    {
        // The count equals the list length, yet each spawn picks a prefab at random, so a wave can
        // repeat some prefabs and miss others.
        return enemyPrefabs.Count;
    }

    public GameObject GetEnemyPrefab()
    {
        return enemyPrefabs[Random.Range(0,enemyPrefabs.Count)];
    }

    public Transform GetStartingWaypoint()
    {
        return pathPrefab.GetChild(0);
    }

    public List<Transform> GetWaypoints()
    {
        List<Transform> waypoints = new List<Transform>();
        // Waypoints are the path's children in hierarchy order, and the first child is the spawn
        // point.
        foreach (Transform child in pathPrefab)
        {
            waypoints.Add(child);
        }
        return waypoints;
    }

    public float GetEnemyMoveSpeed()
    {
        return enemyMoveSpeed; 
    }

    public float GetRandomSpawnTime()
    {
        // For example, a base of 1 and a variance of 0.5 give 0.5 to 1.5 seconds. Any value below
        // minimumSpawnTime is raised to it.
        return Mathf.Clamp(Random.Range(timeBetweenEnemySpawns - spawnTimerVariance, timeBetweenEnemySpawns + spawnTimerVariance), minimumSpawnTime,float.MaxValue);
    }
}
