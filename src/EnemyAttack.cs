/*
 * Fires projectiles from this enemy at random intervals while isFiring is set. Update polls the
 * flag each frame through Fire, which starts one firing coroutine when the flag turns on and stops
 * it when it turns off. The coroutine spawns a projectile under the scene's Projectile object,
 * sends it along the enemy's down direction and schedules its destruction.
 */
using System.Collections;
using UnityEngine;

public class EnemyAttack : MonoBehaviour
{
    [SerializeField]
    private float projectileSpeed = 10f;
    [SerializeField]
    private float projectileLifetTime = 2f;
    [SerializeField]
    private float firingRateStart = 0.5f;
    [SerializeField]
    private float firingRateEnd = 1f;

    [Header("AI")]
    [SerializeField]
    public bool isFiring = true;

    private EnemySpawner enemySpawner;
    [SerializeField]
    private GameObject projectilePrefab;
    [SerializeField]
    private float firingRate;
    private Coroutine firingCoroutine;
    private GameObject projectile;

    private void Awake()
    {
        enemySpawner = FindObjectOfType<EnemySpawner>();
    }

    private void Start()
    {
        projectile = GameObject.Find("Projectile");
    }

    private void Update()
    {
        Fire();
    }

    private void Fire()
    {
        // The null check keeps a second coroutine from starting while one is already running.
        if (isFiring && firingCoroutine == null)
        {
            firingCoroutine = StartCoroutine(FireContinuously());
        }
        else if (!isFiring && firingCoroutine != null)
        {
            StopCoroutine(firingCoroutine);
            firingCoroutine = null;
        }
    }

    private IEnumerator FireContinuously()
    {
        while (isFiring)
        {
            // A new interval is drawn for each shot, between 0.5 and 1 second with the default
            // values.
            firingRate = Random.Range(firingRateStart, firingRateEnd);
            GameObject instance = Instantiate(projectilePrefab, transform.position, Quaternion.identity, projectile.transform);
            Rigidbody2D rb = instance.GetComponent<Rigidbody2D>();
            if (rb != null)
            {
                rb.velocity = -(transform.up * projectileSpeed);
            }
            Destroy(instance, projectileLifetTime);
            yield return new WaitForSeconds(firingRate);
        }
    }
}
