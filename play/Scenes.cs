/*
 * Register builds the shared prefabs, sets which layers never collide and gives the host one
 * builder per scene name; the host runs a builder when a requested load takes effect. Each builder
 * creates a fresh camera, the scene's scripts and a scrolling background. It fills their fields
 * through Host.Set, as the Inspector would, with references to the prefabs held in the static
 * fields. The static arrays are parallel tables indexed by ship or enemy number, so their lengths
 * and orders must stay in step with the loops that read them.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the four scenes that the scripts load by name, as the editor's scene files would, from the
/// real classes with blank placeholder art; the prefabs sit under an inactive root kept across scenes.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Register pairs these layers: the player never meets its own shots, enemies never meet enemy
    /// shots, and the two kinds of shot pass through each other.
    /// </summary>
    private const int PlayerLayer = 6;
    private const int PlayerShotLayer = 7;
    private const int EnemyLayer = 8;
    private const int EnemyShotLayer = 9;

    /// <summary>
    /// Indexed by ship, 0 to 5, in step with shipDamage, shots, healths and the sprite arrays; Ship
    /// 4, index 3, gets 200.
    /// </summary>
    public static readonly int[] ShipHealth = { 100, 150, 80, 200, 120, 250 };
    private static readonly int[] shipDamage = { 20, 15, 30, 10, 25, 20 };
    /// <summary>
    /// Indexed by enemy, 0 to 4: Enemy 2, index 1, gets 20 health and is worth 150 score.
    /// </summary>
    private static readonly int[] enemyHealth = { 10, 20, 20, 30, 40 };
    private static readonly int[] enemyScore = { 100, 150, 200, 250, 300 };
    /// <summary>
    /// Clip i goes into the GameManager field named at index i of clipFields, so Menu Music, index
    /// 3, lands in mainMenuClip.
    /// </summary>
    private static readonly string[] clipNames = { "Shooting", "Player Hit", "Enemy Hit", "Menu Music", "Game Music", "Game Over Music", "Power Up" };
    private static readonly string[] clipFields = { "shootingClip", "playerHitClip", "enemyHitClip", "mainMenuClip", "gameClip", "gameOverClip", "powerUpClip" };

    private static Transform assets;
    private static Sprite[] images;
    private static Sprite[] powerUpSprites;
    private static GameObject[] shots;
    private static Health[] healths;
    private static GameObject[] enemies;
    private static List<WaveConfigSO> waves;
    private static GameObject healthUp;
    private static GameObject powerUp;
    private static GameObject ultimate;
    private static ParticleSystem hitEffect;
    private static ParticleSystem dieEffect;
    private static AudioClip[] clips;

    public static void Register()
    {
        BuildAssets();
        Physics2D.IgnoreLayerCollision(PlayerLayer, PlayerShotLayer);
        Physics2D.IgnoreLayerCollision(EnemyLayer, EnemyShotLayer);
        Physics2D.IgnoreLayerCollision(PlayerShotLayer, EnemyShotLayer);
        Host.Register("Main Menu", MainMenu);
        Host.Register("Manual Scene", Manual);
        Host.Register("Main Game Scene", MainGame);
        Host.Register("Game Over", GameOver);
    }

    private static void BuildAssets()
    {
        GameObject root = new GameObject("Assets");
        // Inactive, so the templates under it are skipped by Live and Wake and get no Awake,
        // Start, Update or trigger calls; DontDestroyOnLoad keeps the root through scene loads.
        root.SetActive(false);
        Object.DontDestroyOnLoad(root);
        assets = root.transform;
        clips = clipNames.Select(n => new AudioClip { name = n }).ToArray();
        // Seven entries: the six ships, then Random Ship at index 6; powerUpSprites holds only the
        // six ships.
        images = Enumerable.Range(1, 6).Select(i => new Sprite { name = "Ship " + i }).Append(new Sprite { name = "Random Ship" }).ToArray();
        powerUpSprites = Enumerable.Range(1, 6).Select(i => new Sprite { name = "Ship " + i + " Power Shot" }).ToArray();
        shots = new GameObject[6];
        healths = new Health[6];
        for (int i = 0; i < 6; i++)
        {
            // Shot i carries shipDamage[i], so Ship 3 Shot deals 30.
            shots[i] = Body("Ship " + (i + 1) + " Shot", PlayerShotLayer, 0.2f, 0.5f, assets);
            Host.Set(shots[i].AddComponent<DamageDealer>(), "damage", shipDamage[i]);
            // A bare object holding only a Health with that ship's value.
            healths[i] = Make("Ship " + (i + 1) + " Template", 0, 0, assets).AddComponent<Health>();
            Host.Set(healths[i], "health", ShipHealth[i]);
        }
        GameObject enemyShot = Body("Enemy Shot", EnemyShotLayer, 0.2f, 0.5f, assets);
        Host.Set(enemyShot.AddComponent<DamageDealer>(), "damage", 5);
        enemies = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            enemies[i] = Body("Enemy " + (i + 1), EnemyLayer, 1f, 1f, assets);
            Health health = enemies[i].AddComponent<Health>();
            Host.Set(health, "health", enemyHealth[i]);
            Host.Set(health, "score", enemyScore[i]);
            // Points at the enemy's own collider; Instantiate re-points such references at the
            // clone's parts, since they lie inside the copied hierarchy.
            Host.Set(health, "collider2D", enemies[i].GetComponent<Collider2D>());
            enemies[i].AddComponent<Pathfinder>();
            // All five enemies share the one enemy shot, which lies outside their hierarchy, so
            // clones keep pointing at the same prefab.
            Host.Set(enemies[i].AddComponent<EnemyAttack>(), "projectilePrefab", enemyShot);
        }
        // Down one side, across the ship's reach and out at the other side; the second wave mirrors it.
        waves = new List<WaveConfigSO>();
        for (int w = 0; w < 2; w++)
        {
            // Wave 1 runs (-2,6), (-2,2), (2,2), (2,-7); wave 2 runs (2,6), (2,1), (-2,1),
            // (-2,-7), crossing one unit lower.
            float side = w == 0 ? -2f : 2f;
            Transform path = Make("Path " + (w + 1), 0, 0, assets).transform;
            foreach (Vector2 point in new[] { new Vector2(side, 6), new Vector2(side, 2 - w), new Vector2(-side, 2 - w), new Vector2(-side, -7) })
            {
                Make("Waypoint", point.x, point.y, path);
            }
            WaveConfigSO wave = ScriptableObject.CreateInstance<WaveConfigSO>();
            Host.Set(wave, "enemyPrefabs", enemies.ToList());
            Host.Set(wave, "pathPrefab", path);
            Host.Set(wave, "enemyMoveSpeed", 3f + w);
            Host.Set(wave, "timeBetweenEnemySpawns", 0.8f);
            Host.Set(wave, "spawnTimerVariance", 0.3f);
            waves.Add(wave);
        }
        // Layer 0, which no ignored pair names, so the player and shots alike can overlap the
        // pickups.
        healthUp = Body("Health Up", 0, 1f, 1f, assets);
        healthUp.tag = "HealthUp";
        powerUp = Body("Power Up", 0, 1f, 1f, assets);
        powerUp.tag = "PowerUp";
        powerUp.AddComponent<PowerUp>();
        ultimate = Make("Ultimate Beam", 0, 0, assets);
        ultimate.layer = PlayerShotLayer;
        ultimate.AddComponent<Ultimate>();
        // On the player shot layer, so the 1 by 16 beam never touches the player or enemy shots.
        ultimate.AddComponent<Collider2D>().size = new Vector2(1f, 16f);
        ultimate.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Ultimate Beam" };
        hitEffect = Effect("Hit Effect", 0.3f);
        dieEffect = Effect("Player Die", 1f);
    }

    private static void MainMenu()
    {
        MainCamera();
        GameObject managers = Make("GameManager", 0, 0, null);
        AudioSource audio = managers.AddComponent<AudioSource>();
        GameManager gameManager = managers.AddComponent<GameManager>();
        // Reads clips and clipFields together, so both arrays need the same length and order.
        for (int i = 0; i < clips.Length; i++)
        {
            Host.Set(gameManager, clipFields[i], clips[i]);
        }
        gameManager.images = images;
        gameManager.powerUpSprite = powerUpSprites;
        gameManager.projectilePrefab = shots;
        // Same order as shots, so index i of each array refers to Ship i+1.
        gameManager.damageDealer = shots.Select(s => s.GetComponent<DamageDealer>()).ToArray();
        gameManager.health = healths;
        // The menu music plays on awake.
        audio.clip = clips[3];
        audio.Play();
        Make("UIManager", 0, 0, null).AddComponent<UIManager>();
        Make("LevelManager", 0, 0, null).AddComponent<LevelManager>();
        GameObject select = Make("Select Player", 0, 0, null);
        Make("Preview", 0, 1, select.transform).AddComponent<Image>();
        Make("Stats", 0, -1, select.transform).AddComponent<TextMeshProUGUI>();
        Background();
    }

    private static void Manual()
    {
        MainCamera();
        Make("LevelManager", 0, 0, null).AddComponent<LevelManager>();
        Background();
    }

    private static void MainGame()
    {
        MainCamera().gameObject.AddComponent<CameraShake>();
        GameObject player = Body("Player", PlayerLayer, 0.8f, 0.8f, null);
        player.transform.position = new Vector3(0, -3, 0);
        player.AddComponent<Player>();
        player.AddComponent<Shooter>();
        Health health = player.AddComponent<Health>();
        Host.Set(health, "isPlayer", true);
        Host.Set(health, "collider2D", player.GetComponent<Collider2D>());
        HitEffect effects = player.AddComponent<HitEffect>();
        Host.Set(effects, "hitEffect", hitEffect);
        Host.Set(effects, "playerDieEffect", dieEffect);
        Make("Projectile", 0, 0, null);
        Make("Effects", 0, 0, null);
        GameObject itemManager = Make("ItemManager", 0, 0, null);
        Item item = itemManager.AddComponent<Item>();
        // Eleven drop points at y 6, 0.5 apart: i 0 gives x -2.5, i 5 gives 0 and i 10 gives 2.5.
        Host.Set(item, "itemDropPosition", Enumerable.Range(0, 11).Select(i => Make("Drop Point " + (i + 1), -2.5f + 0.5f * i, 6, itemManager.transform).transform).ToArray());
        Host.Set(item, "item", new[] { healthUp, powerUp });
        Host.Set(item, "itemIndex", -1);
        EnemySpawner spawner = Make("EnemySpawner", 0, 0, null).AddComponent<EnemySpawner>();
        Host.Set(spawner, "poolSize", 2);
        Host.Set(spawner, "enemyPrefabs", enemies);
        Host.Set(spawner, "waveConfigs", waves);
        Host.Set(spawner, "isLooping", true);
        Host.Set(Make("Ultimate", 0, 0, null).AddComponent<Ultimate>(), "ultimatePrefab", ultimate);
        GameObject hud = Make("HUD", 0, 0, null);
        UIDisplay display = hud.AddComponent<UIDisplay>();
        Host.Set(display, "healthSlider", Make("Health Slider", 0, 0, hud.transform).AddComponent<Slider>());
        Host.Set(display, "health", health);
        Host.Set(display, "scoreText", Make("Score", 0, 0, hud.transform).AddComponent<TextMeshProUGUI>());
        Slider ultimateSlider = Make("Ultimate Slider", 0, 0, hud.transform).AddComponent<Slider>();
        // Set before the slider is handed over; the value is clamped to 0..maxValue, so the bar is
        // full at 3.
        ultimateSlider.maxValue = 3;
        Host.Set(display, "ultimateSlider", ultimateSlider);
        Make("LevelManager", 0, 0, null).AddComponent<LevelManager>();
        Background();
    }

    private static void GameOver()
    {
        MainCamera();
        Make("LevelManager", 0, 0, null).AddComponent<LevelManager>();
        GameObject screen = Make("Game Over", 0, 0, null);
        Host.Set(screen.AddComponent<UIGameOver>(), "scoreText", Make("Score", 0, 0, screen.transform).AddComponent<TextMeshProUGUI>());
        Background();
    }

    private static Camera MainCamera()
    {
        GameObject camera = Make("Main Camera", 0, 0, null);
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        // With Camera's default orthographicSize of 5 and the aspect below, ViewportToWorldPoint
        // spans y -5 to 5 and x -2.8125 to 2.8125, so paths at ±2 and drop points at ±2.5 stay on
        // screen.
        Camera view = camera.AddComponent<Camera>();
        // A portrait screen.
        view.aspect = 9f / 16f;
        return view;
    }

    private static void Background()
    {
        GameObject background = Make("Background", 0, 0, null);
        background.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Background" };
        // Scrolls at 0.5 along y; every scene gets its own Background with a Singleton.
        Host.Set(background.AddComponent<SpriteScroller>(), "moveSpeed", new Vector2(0, 0.5f));
        background.AddComponent<Singleton>();
    }

    private static GameObject Make(string name, float x, float y, Transform parent)
    {
        // Parents first, then places in world space; a null parent leaves a root, which the next
        // scene load destroys unless it is kept.
        GameObject made = new GameObject(name);
        made.transform.SetParent(parent);
        made.transform.position = new Vector3(x, y, 0);
        return made;
    }

    // A moving object with a sprite named after it and a box collider.
    private static GameObject Body(string name, int layer, float width, float height, Transform parent)
    {
        GameObject body = Make(name, 0, 0, parent);
        body.layer = layer;
        body.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<Collider2D>().size = new Vector2(width, height);
        return body;
    }

    private static ParticleSystem Effect(string name, float duration)
    {
        // Kept under the inactive asset root: the hit effect lasts 0.3, the player's death effect
        // 1, with particles living at most 0.5.
        ParticleSystem effect = Make(name, 0, 0, assets).AddComponent<ParticleSystem>();
        effect.main.duration = duration;
        effect.main.startLifetime.constantMax = 0.5f;
        return effect;
    }
}
