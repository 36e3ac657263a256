/*
 * Moves the player's ship from Input System messages, keeps it inside the camera view with
 * padding, and relays fire input to its Shooter. The ship sprite and power-up sprite come from
 * GameManager by the selected index. Touching a HealthUp pickup heals the ship. Touching a PowerUp
 * pickup switches the Shooter to power-up settings, which Update reverts after five seconds.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class Player : MonoBehaviour
{
    [SerializeField]
    private float moveSpeed = 5f;
    [SerializeField]
    private float paddingLeft=0.5f;
    [SerializeField]
    private float paddingRight=0.5f;
    [SerializeField]
    private float paddingTop = 5f;
    [SerializeField]
    private float paddingBottom = 2f;

    private Vector2 rawInput;
    private Sprite powerUpAttack;
    private Vector2 minBounds;
    private Vector2 maxBounds;
    private Vector3 powerUpScale = new Vector3(2,2,2);
    private GameManager gameManager;
    private SpriteRenderer spriteRenderer;
    private Shooter shooter;
    private Health health;
    private float timer=0;
    private bool isPowerUp=false;


    private void Awake()
    {
        powerUpAttack = GameManager.instance.powerUpSprite[GameManager.instance.selecteIndex];
        spriteRenderer = GetComponent<SpriteRenderer>();
        shooter = GetComponent<Shooter>();
        health = FindObjectOfType<Health>();
        gameManager = FindObjectOfType<GameManager>();
    }

    private void Start()
    {
        InitBounds();
        spriteRenderer.sprite = GameManager.instance.images[GameManager.instance.selecteIndex];
    }

    private void Update()
    {
        Move();
        if (isPowerUp)
        {
            timer += Time.deltaTime;
            // FloorToInt makes the switch happen once the timer reaches 5.0. A second pickup
            // resets the timer and restarts the five seconds.
            if(Mathf.FloorToInt(timer)>=5)
            {
                timer = 0;
                isPowerUp = false;
                shooter.SetDefault();
            }
        }
    }

    private void InitBounds()
    {
        // Viewport corners (0,0) and (1,1) give the world-space edges of the main camera's view.
        Camera camera = Camera.main;
        minBounds = camera.ViewportToWorldPoint(new Vector2(0, 0));
        maxBounds = camera.ViewportToWorldPoint(new Vector2(1, 1));
    }


    private void Move()
    {
        // Movement stops once the Health found at Awake reports death.
        if (!health.IsAlive())
        {
            return;
        }
        Vector2 delta = (rawInput * moveSpeed) * Time.deltaTime;
        Vector2 newPosition;
        newPosition.x = Mathf.Clamp(transform.position.x + delta.x, minBounds.x + paddingLeft, maxBounds.x - paddingRight);
        // The larger top padding keeps the ship out of the upper part of the view.
        newPosition.y = Mathf.Clamp(transform.position.y + delta.y, minBounds.y + paddingBottom, maxBounds.y - paddingTop);

        transform.position = newPosition;
    }

    /// <summary>
    /// Called through PlayerInput for the Move action. The stored vector is applied each frame in
    /// Move.
    /// </summary>
    private void OnMove(InputValue value)
    {
        rawInput = value.Get<Vector2>();
    }

    private void OnFire(InputValue value)
    {
        if (shooter != null)
        {
            shooter.isFiring = value.isPressed;
        }
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("HealthUp"))
        {
            health.Healing(30);
            Destroy(collision.gameObject);
        }
        if (collision.CompareTag("PowerUp"))
        {
            shooter.SetPowerup(15f,0.1f,powerUpAttack,powerUpScale);
            gameManager.PlayerPowerUpClip();
            Destroy(collision.gameObject);
            timer = 0;
            isPowerUp = true;
        }
    }
}
