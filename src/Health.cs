/*
 * Tracks hit points for the player or an enemy and reacts to trigger hits. Damage comes from
 * DamageDealer or Ultimate components on colliding objects. When health reaches zero, an enemy is
 * removed at once and credits a kill and score. The player instead plays a death effect, waits two
 * seconds and loads the game over scene. The player's starting and maximum health are copied from
 * the selected ship's Health entry on GameManager.
 */
using System.Collections;
using UnityEngine;

public class Health : MonoBehaviour
{   
    /// <summary>
    /// For the player, this serialized value is overwritten in Awake.
    /// </summary>
    [SerializeField]
    private int health;
    private int maxHealth;
    [SerializeField]
    private int score = 100;
    [SerializeField]
    private bool isAlive = true;
    [SerializeField]
    private bool isPlayer = false;

    private int killCount;
    [SerializeField]
    private Collider2D collider2D;

    private GameManager gameManager;
    private HitEffect hitEffect;
    private CameraShake cameraShake;
    private UIManager uiManager;
    private LevelManager levelManager;

    private void Awake()
    {
        gameManager = FindObjectOfType<GameManager>();
        hitEffect = FindObjectOfType<HitEffect>();
        cameraShake = FindObjectOfType<CameraShake>();
        uiManager = FindObjectOfType<UIManager>();
        levelManager=FindObjectOfType<LevelManager>();
        if (isPlayer)
        {
            health = GameManager.instance.health[GameManager.instance.selecteIndex].GetHealth();
            maxHealth= health;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        DamageDealer damageDealer = collision.GetComponent<DamageDealer>();
        Ultimate ultimate = collision.GetComponent<Ultimate>();
        // A DamageDealer is spent on contact and can shake the camera. An Ultimate stays active
        // and causes no shake.
        if (damageDealer != null)
        {
            TakeDamage(damageDealer.GetDamage());
            damageDealer.Hit();
            hitEffect.PlayHitEffect();
            ShakeCamera();
            if (isPlayer)
            {
                gameManager.PlayerHitClip();
            }
        }
        if (ultimate != null)
        {
            TakeDamage(ultimate.GetUltimateDamage());
            hitEffect.PlayHitEffect();
        }
    }

    public void TakeDamage(int damage)
    {
        health -= damage;
        // Health never stays negative: 10 health hit for 15 becomes 0, and then Die runs.
        if (health <= 0)
        {
            health = 0;
            Die();
        }
    }

    private void ShakeCamera()
    {
        if (cameraShake!=null&&isPlayer)
        {
            cameraShake.Play();
        }
    }

    IEnumerator PlayerDie()
    {
        isAlive = false;
        hitEffect.PlayerDieEffect();
        // Disabling the collider stops further trigger hits during the two-second wait.
        collider2D.enabled = false;
        yield return new WaitForSeconds(2f);
        gameObject.SetActive(false);
        levelManager.LoadGameOver();
    }

    private void Die()
    {
        if (!isPlayer)
        {
            // The kill is counted on the persistent GameManager, whose count drives item drops.
            GameManager.instance.killCount++;
            uiManager.ModifyScore(score);
            gameManager.EnemyHitClip();
            gameObject.SetActive(false);
        }
        else
        {
            StartCoroutine(PlayerDie());
        }
    }
    public bool IsAlive()
    {
        return isAlive;
    }

    public int GetHealth()
    {
        return health;
    }

    public void Healing(int health)
    {
        this.health += health;
        // Heals are capped at the maximum recorded in Awake.
        if (this.health > maxHealth)
        {
            this.health = maxHealth;
        }
    }

    public int GetKillCount()
    {
        return killCount;
    }

    private void InitKillCount()
    {
        killCount = 0;
    }
}
