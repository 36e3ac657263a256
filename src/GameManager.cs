/*
 * Keeps the single game-wide object that survives scene loads. It plays sound effects and
 * background music on its AudioSource, holds the ship selection index and drives the ship
 * selection screen. The per-ship arrays (images, health, damage dealers and power-up sprites) are
 * read in parallel by that index, and other scripts change the index and the kill count directly.
 * Each frame it finds the selection UI again if a scene has replaced it, then refreshes the
 * preview image and stats.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    [Header("Shooting")]
    [SerializeField] 
    [Range(0,1)] 
    private float shootingVolume = 0.5f;
    [SerializeField]
    private AudioClip shootingClip;
    [Header("Player Hit by Enemy")]
    [SerializeField]
    [Range(0,1)]
    private float playerHitVolume = 0.5f;
    [SerializeField]
    private AudioClip playerHitClip;
    [Header("Enemy Hit by Player")]
    [SerializeField]
    [Range(0,1)]
    private float enemyHitClipVolume = 0.5f;
    [SerializeField]
    private AudioClip enemyHitClip;

    [Header("Main Menu BGM")]
    [SerializeField]
    private AudioClip mainMenuClip;
    [Header("Game BGM")]
    [SerializeField]
    private AudioClip gameClip;
    private float gameVolume = 0.2f;
    [Header("Game Over BGM")]
    [SerializeField]
    private AudioClip gameOverClip;
    private float gameOverVolume = 0.4f;
    [Header("PowerUp Clip")]
    [SerializeField]
    private AudioClip powerUpClip;
    private float powerUpClipVolume = 0.4f;

    [Header("Select Player")]
    public Player player;
    public Sprite[] images;
    [SerializeField]
    private Image selectImage;
    public GameObject selectParent;
    public int selecteIndex;
    public TextMeshProUGUI playerInfoText;
    private AudioSource audioSource;

    [Header("Player Setting")]
    public GameObject[] projectilePrefab;
    public DamageDealer[] damageDealer;
    public Health[] health;
    public Sprite[] powerUpSprite;
    public int killCount;
    public static GameManager instance;
    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        ManageSingleton();
    }

    private void ManageSingleton()
    {
        // A later copy, such as one in a reloaded scene, disables and destroys itself so that only
        // the first instance stays.
        if (instance != null)
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    private void Update()
    {
        // Reaching seven kills restarts the count at one rather than zero.
        if(killCount >= 7)
        {
            InitKillCount();
        }
        // UI references become null once their scene unloads. Each lookup returns early, so
        // refreshing waits until both the image and the text have been found.
        if (selectImage == null)
        {
            selectParent = GameObject.Find("Select Player");
            if(selectParent!=null)
                selectImage = selectParent.GetComponentInChildren<Image>();
            return;
        }

        if(playerInfoText ==null)
        {
            selectParent = GameObject.Find("Select Player");
            if(selectParent!=null)
                playerInfoText=selectParent.GetComponentInChildren<TextMeshProUGUI>();
            return;
        }
        PlayerInfo();
        GetSelectedImage(selecteIndex);

        // When the last entry is selected, a random sprite from the earlier entries replaces the
        // one just set, changing every frame. Random.Range excludes its upper bound.
        if(selecteIndex == instance.images.Length -1)
        {
            selectImage.sprite = images[Random.Range(0, instance.images.Length - 1)];
        }
    }
    public int GetKillCount()
    {
        return killCount;
    }
    public void SetKillCount(int killCount)
    {
        this.killCount = killCount;
    }

    public void InitKillCount()
    {
        killCount = 1;
    }
    public Sprite GetSelectedImage(int selecteIndex)
    {
        return selectImage.sprite = images[selecteIndex];
    }

    public void PlayerInfo()
    {
        // Index 6 is the random choice, which shows unknown stats instead of reading the arrays.
        if(selecteIndex == 6)
        {
            playerInfoText.text = "HP : ???\nDamage : ???";
            return;
        }
        // Stats come from the Health and DamageDealer entries at the same index as the preview
        // image.
        playerInfoText.text = "HP : " + (health[selecteIndex].GetHealth()).ToString() + "\nDamage : " + (damageDealer[selecteIndex].GetDamage()).ToString();
    }

    /// <summary>
    /// One-shot effects can overlap each other and the music playing on the same source.
    /// </summary>
    public void PlayShootingClip()
    {
        if(shootingClip!=null)
        {
            audioSource.PlayOneShot(shootingClip,shootingVolume);
        }
    }

    public void PlayerHitClip()
    {
        if(playerHitClip!=null)
        {
            audioSource.PlayOneShot(playerHitClip, playerHitVolume);
        }
    }
    public void EnemyHitClip()
    {
        if(enemyHitClip!=null)
        {
            audioSource.PlayOneShot(enemyHitClip,enemyHitClipVolume);
        }
    }

    /// <summary>
    /// Unlike the other music methods, this keeps whatever volume was last set.
    /// </summary>
    public void PlayMainMenuClip()
    {
        audioSource.clip = mainMenuClip;
        audioSource.Play();
    }
    public void PlayGameClip()
    {
        audioSource.clip = gameClip;
        audioSource.volume = gameVolume;
        audioSource.Play();
    }
    public void PlayGameOverClip()
    {
        audioSource.clip = gameOverClip;
        audioSource.volume = gameOverVolume;
        audioSource.Play();
    }

    public AudioClip GetMainMenuClip()
    {
        return mainMenuClip;
    }

    public void PlayerPowerUpClip()
    {
        if(powerUpClip !=null)
        {
            audioSource.PlayOneShot(powerUpClip,powerUpClipVolume);
        }
    }

}
