/*
 * Moves an enemy along the path of the wave that was current when it started, at that wave's
 * speed. After the last waypoint, it deactivates the enemy.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pathfinder : MonoBehaviour
{
    private EnemySpawner enemySpawner;
    private WaveConfigSO waveConfig;
    private List<Transform> waypoints;
    private int waypointIndex = 0;

    private void Awake()
    {
        enemySpawner = FindObjectOfType<EnemySpawner>();
    }

    private void Start()
    {
        // The wave is read once at Start, so the spawner must already have set its current wave by
        // then.
        waveConfig = enemySpawner.GetCurrentWave();
        waypoints = waveConfig.GetWaypoints();
        transform.position = waypoints[waypointIndex].position;
    }

    private void Update()
    {
        FollowPath();
    }

    private void FollowPath()
    {
        if(waypointIndex < waypoints.Count) 
        {
            Vector3 targetPosition = waypoints[waypointIndex].position; 
            float movementSpeed = waveConfig.GetEnemyMoveSpeed() * Time.deltaTime;
            transform.position = Vector2.MoveTowards(transform.position, targetPosition, movementSpeed);

            // MoveTowards returns the target itself once it is within one step, so arrival is
            // detected by equality.
            if(transform.position == targetPosition) 
            {
                waypointIndex++;
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
