/*
 * Fires pooled 2D projectiles while isFiring is set and the scene's Health reports alive. Awake
 * fills a fixed pool with inactive copies of GameManager's selected prefab and saves the starting
 * speed and rate, and Update polls isFiring through Fire, which starts or stops the firing
 * coroutine. Each shot reuses the next slot, sets its velocity, schedules its deactivation and
 * plays a sound. SetPowerup and SetDefault change the speed, the rate and the look of the whole
 * pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Shooter : MonoBehaviour
{
    #region
    [SerializeField] float projectileSpeed = 10f;
    [SerializeField] float projectileLifetTime = 2f;
    [SerializeField] float firingRate = 0.2f;
    [SerializeField] int poolSize = 20;
    #endregion

    [HideInInspector]
    public bool isFiring;

    GameObject projectile;

    Coroutine firingCoroutine;

    GameObject[] projectilePool;
    int nextProjectileIndex = 0;
    GameObject projectileGameObject;

    GameManager audioPlayer;
    Health health;

    bool isAlive;

    /// <summary>
    /// Saved in Awake so that SetDefault can undo SetPowerup.
    /// </summary>
    float defaultProjectileSpeed;
    float defaultFiringRate;

    private void Awake()
    {
        // Storage FireTransform
        projectile = GameObject.Find("Projectile");
        audioPlayer = FindObjectOfType<GameManager>();
        health = FindObjectOfType<Health>();
        defaultProjectileSpeed = projectileSpeed;
        defaultFiringRate = firingRate;

        // Create the projectile pool
        projectilePool = new GameObject[poolSize];
        for (int x = 0; x < poolSize; x++)
        {
            // Instantiate a new projectile and add it to the pool
            projectilePool[x] = Instantiate(GameManager.instance.projectilePrefab[GameManager.instance.selecteIndex], projectile.transform);
            projectilePool[x].SetActive(false);
        }
    }

    void Update()
    {
        Fire();
    }

    void Fire()
    {
 
        // firingCoroutine is cleared only below, so if the loop ends because health ran out,
        // firing restarts only after isFiring turns false and then true again.
        if (isFiring && firingCoroutine == null)
        {
                firingCoroutine = StartCoroutine(FireContinuously());
        }
        else if (!isFiring && firingCoroutine != null)
        {
            // Pending DeactivateAfterDelay coroutines keep running and still hide their
            // projectiles.
            StopCoroutine(firingCoroutine);
            firingCoroutine = null;
        }
    }

    IEnumerator FireContinuously()
    {
        // Slots are used round-robin, so with poolSize 20 index 19 wraps to 0; at the default 0.2
        // s rate a slot comes back after 4 s, which is past its 2 s lifetime.
        while (isFiring && health.IsAlive())
        {
            // Get the next projectile from the pool
            projectileGameObject = projectilePool[nextProjectileIndex];

            // Update the nextProjectileIndex to the next index in the pool
            nextProjectileIndex = (nextProjectileIndex + 1) % poolSize;

            // Activate the projectile
            projectileGameObject.SetActive(true);

            // Set the position of the projectile
            projectileGameObject.transform.position = transform.position;

            // Give the projectile a velocity
            Rigidbody2D projectileRigidbody = projectileGameObject.GetComponent<Rigidbody2D>();
            if (projectileRigidbody != null)
            {
                // With speed 10 and up (0, 1), the velocity is (0, 10).
                projectileRigidbody.velocity = transform.up * projectileSpeed;
            }

            // Deactivate the projectile after its lifetime has expired
            StartCoroutine(DeactivateAfterDelay(projectileGameObject, projectileLifetTime));

            // sound
            audioPlayer.PlayShootingClip();

            // The rate is read on each pass, so a rate set by SetPowerup applies from the next
            // shot.
            yield return new WaitForSeconds(firingRate);
        }
    }

    IEnumerator DeactivateAfterDelay(GameObject obj, float delay)
    {
        yield return new WaitForSeconds(delay);
        obj.SetActive(false);
    }

    public void SetPowerup(float projectileSpeed, float firingRate, Sprite projectilePowerUp,Vector3 powerUpScale)
    {
        this.projectileSpeed = projectileSpeed;
        this.firingRate = firingRate;
        for (int x = 0; x < poolSize; x++)
        {
            projectilePool[x].GetComponent<SpriteRenderer>().sprite = projectilePowerUp;
            projectilePool[x].transform.localScale = powerUpScale;
        }

    }

    public void SetDefault()
    {
        this.projectileSpeed = defaultProjectileSpeed;
        this.firingRate = defaultFiringRate;

        for (int x = 0; x < poolSize; x++)
        {
            projectilePool[x].GetComponent<SpriteRenderer>().sprite = GameManager.instance.projectilePrefab[GameManager.instance.selecteIndex].GetComponent<SpriteRenderer>().sprite;
            // Scale resets to (1, 1, 1), and the sprite resets to the sprite of the currently
            // selected prefab.
            projectilePool[x].transform.localScale = new Vector3(1f, 1f, 1f);
        }

    }
}
