/*
 * Plays the game through text commands and checks the printed frame and component state after
 * them. Program.Do turns each command into input, and Host steps fixed 0.02 s frames; Host.Print
 * shows the current scene, music, sounds, UI and sprites. The helpers build longer moves from
 * these two: Do checks that each command is accepted, Until steps frames up to a 60 s cap, and
 * ToColumn, Die and Catch steer the ship. Host, Program and the managers are static or shared, so
 * the tests run one at a time, and each one starts from Program.Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in is one world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test for each job in shared/jobs.md, each from the Main Menu through play/'s scenes and
/// commands, with the rules that a job rests on checked on the same run.
/// </summary>
public class JobTests
{
    /// <summary>
    /// xUnit builds a new instance of the class for every test, so Program.Start runs again before
    /// each one.
    /// </summary>
    public JobTests()
    {
        Program.Start();
    }

    // 1, with the choice wrapping at both ends.
    [Fact]
    public void ShipChoiceStepsRoundTheSevenEntries()
    {
        // The choice starts on index 0, so one "d" moves it to index 1, whose preview is "Ship 2";
        // ship numbers in names run one ahead of the index.
        Do("d");
        Assert.Contains("image Preview: Ship 2\ntext Stats: HP : 150\\nDamage : 15\n", Host.Print());
        // From index 1, "a" gives 0 and a second "a" wraps to 6. Index 6 is the random entry: its
        // stats print as ??? and its preview may be any of Ship 1 to Ship 6.
        Do("a", "a");
        Assert.Equal(6, GameManager.instance.selecteIndex);
        Assert.Matches("image Preview: Ship [1-6]\ntext Stats: HP : \\?\\?\\?\\\\nDamage : \\?\\?\\?\n", Host.Print());
        // Stepping right from 6 wraps back to 0, Ship 1.
        Do("click RightSelecteButton");
        Assert.Contains("image Preview: Ship 1\ntext Stats: HP : 100\\nDamage : 20\n", Host.Print());
    }

    // 2, with the second GameManager and UIManager going and the first ones' state kept.
    [Fact]
    public void ManualOpensAndReturnsToTheMenuMusic()
    {
        // References are taken before the round trip. The Assert.Same checks then show that the
        // managers created by reloading the Main Menu are gone and the first ones survived.
        GameManager gameManager = GameManager.instance;
        UIManager uiManager = Object.FindObjectOfType<UIManager>();
        Do("d");
        string music = Music();
        Do("click LoadManul");
        Assert.Equal("Manual Scene", SceneManager.GetActiveScene().name);
        Do("click LoadMainMenu");
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(music, Music());
        Assert.Same(gameManager, Assert.Single(Host.Live<GameManager>()));
        Assert.Same(uiManager, Assert.Single(Host.Live<UIManager>()));
        // Index 1 is still chosen after coming back.
        Assert.Contains("image Preview: Ship 2\n", Host.Print());
    }

    // 3
    [Fact]
    public void NewGameTurnsTheRandomChoiceIntoAShip()
    {
        // "a" from index 0 wraps to the random entry 6, and LoadGame must replace it with a real
        // ship index from 0 to 5.
        Do("a", "click LoadGame", "fire");
        int ship = GameManager.instance.selecteIndex;
        Assert.InRange(ship, 0, 5);
        string frame = Host.Print();
        Assert.Contains("[Main Game Scene]", frame);
        Assert.Contains("music: Game Music", frame);
        Assert.Contains("text Score: 000000000", frame);
        Assert.Contains($"sprite Player: Ship {ship + 1} at", frame);
        Assert.Contains($"sprite Ship {ship + 1} Shot(Clone): Ship {ship + 1} Shot at", frame);
        // The ship's starting health matches the table entry for the chosen index.
        Assert.Equal(Scenes.ShipHealth[ship], Ship().GetHealth());
    }

    // 3: the random choice can turn into any of the six ships.
    [Fact]
    public void RandomChoiceReachesEveryShip()
    {
        LevelManager levelManager = Object.FindObjectOfType<LevelManager>();
        bool[] chosen = new bool[6];
        for (int i = 0; i < 100; i++)
        {
            // LoadGame overwrites selecteIndex with the ship it picked, so the index is set back
            // to the random entry before every try. If any of the six ships is never picked in 100
            // loads, the test fails.
            GameManager.instance.selecteIndex = 6;
            levelManager.LoadGame();
            chosen[GameManager.instance.selecteIndex] = true;
        }
        Assert.All(chosen, Assert.True);
    }

    // 4
    [Fact]
    public void MoveStaysInsideTheViewLessThePaddings()
    {
        // Each move is held for 2 s, long enough to stop against the limits. The asserted corners
        // show the x limits as ±2.31, while y runs only from -3.00 to 0.00.
        Do("click LoadGame", "move 1 1", "wait 2");
        Assert.Contains("sprite Player: Ship 1 at (2.31, 0.00)", Host.Print());
        Do("move -1 -1", "wait 2");
        Assert.Contains("sprite Player: Ship 1 at (-2.31, -3.00)", Host.Print());
    }

    // 5
    [Fact]
    public void FireShootsPooledProjectilesUpwardUntilReleased()
    {
        // Holding fire for 0.9 s gives five shots. Count matches whole lines by their start, so
        // each shot and the single sounds line are counted once.
        Do("click LoadGame", "fire", "wait 0.9");
        string frame = Host.Print();
        Assert.Contains("sounds: Shooting x5\n", frame);
        Assert.Equal(5, Count(frame, "sprite Ship 1 Shot(Clone)"));
        Assert.All(Host.Live<DamageDealer>().Where(d => d.name == "Ship 1 Shot(Clone)"), shot => Assert.Equal(10f, shot.GetComponent<Rigidbody2D>().velocity.y));
        // Two seconds after release, no shot and no Shooting sound are printed.
        Do("release", "wait 2");
        frame = Host.Print();
        Assert.DoesNotContain("Shooting", frame);
        Assert.DoesNotContain("Ship 1 Shot(Clone)", frame);
    }

    // 6
    [Fact]
    public void WavesSpawnPooledEnemiesAlongTheirPathsAndLoop()
    {
        // From index 0, "a" gives 6 and a second "a" gives 5, so this plays Ship 6.
        Do("a", "a", "click LoadGame");
        EnemySpawner spawner = Object.FindObjectOfType<EnemySpawner>();
        WaveConfigSO first = spawner.GetCurrentWave();
        Pathfinder enemy = Object.FindObjectOfType<Pathfinder>();
        // Enemies are spawned under the spawner's transform.
        Assert.Same(spawner.transform, enemy.transform.parent);
        Vector3 start = enemy.transform.position;
        Assert.Equal(first.GetStartingWaypoint().position.x, start.x);
        Host.Frame();
        // One frame of 0.02 s moves the enemy down by speed × 0.02, which assumes its first leg
        // heads straight down. The comparison is to four decimal places.
        Assert.Equal(start.y - first.GetEnemyMoveSpeed() * Time.deltaTime, enemy.transform.position.y, 4);
        // At the end of its path the enemy is deactivated, not destroyed, and stays at the last
        // waypoint.
        Until(() => !enemy.gameObject.activeInHierarchy);
        Assert.Equal(first.GetWaypoints().Last().position, enemy.transform.position);
        // A wave of fewer than five prefabs goes on spawning from its own.
        Host.Set(first, "enemyPrefabs", new List<GameObject> { first.GetEnemyPrefab() });
        // Each round waits for the spawner to move on to another wave and then come back to the
        // first. Four such rounds show the waves keep looping, with each wait capped at 60 s.
        for (int i = 0; i < 4; i++)
        {
            Until(() => spawner.GetCurrentWave() != first);
            Until(() => spawner.GetCurrentWave() == first);
        }
    }

    // 7
    [Fact]
    public void EnemiesShootDownwardAndTheShotsGo()
    {
        Do("click LoadGame");
        Until(() => EnemyShots().Any());
        DamageDealer shot = EnemyShots().First();
        // Enemy shots fly down at 10, the mirror of the player's shots.
        Assert.Equal(-10f, shot.GetComponent<Rigidbody2D>().velocity.y);
        Assert.Same(GameObject.Find("Projectile").transform, shot.transform.parent);
        // The shot compares equal to null afterwards, so enemy shots are destroyed rather than
        // kept in a pool.
        Host.Run(2f);
        Assert.True(shot == null);
    }

    // 8
    [Fact]
    public void ShotsHitKillAndScore()
    {
        // This plays Ship 6, with ToColumn(4) placing it under the first wave's way down while
        // firing.
        Do("a", "a", "click LoadGame", "fire");
        ToColumn(4);
        UIManager uiManager = Object.FindObjectOfType<UIManager>();
        Until(() => uiManager.GetScore() > 0);
        // The first score comes from exactly one kill.
        Assert.Equal(1, GameManager.instance.GetKillCount());
        Assert.Contains(uiManager.GetScore(), new[] { 100, 150, 200, 250, 300 });
        // Host.components is searched here, so the dead enemy is found even though it is inactive,
        // with its health at 0.
        Assert.Contains(Host.components.OfType<Health>(), enemy => enemy.GetHealth() == 0 && !enemy.gameObject.activeInHierarchy);
        Assert.Contains("Enemy Hit", Host.Print());
        Health ship = Ship();
        int before = ship.GetHealth();
        // Health is then read until an enemy shot lands, and the loss must be 5 or 10.
        Until(() => ship.GetHealth() < before);
        Assert.Contains(before - ship.GetHealth(), new[] { 5, 10 });
        // The camera has left its rest position of (0, 0, -10) after the hit.
        Assert.NotEqual(new Vector3(0, 0, -10), Camera.main.transform.position);
        // No enemy shot is left inside a box of ±0.5 in x and ±0.65 in y around the ship, so the
        // shot that hit is gone.
        Assert.DoesNotContain(EnemyShots(), s => Math.Abs(s.transform.position.x - ship.transform.position.x) < 0.5f && Math.Abs(s.transform.position.y - ship.transform.position.y) < 0.65f);
        string frame = Host.Print();
        Assert.Contains("Player Hit", frame);
        Assert.Contains("effect Hit Effect(Clone)", frame);
    }

    // 9, with no Game Over before the two seconds.
    [Fact]
    public void DeathStopsTheShipAndLoadsGameOverAfterTwoSeconds()
    {
        // Two "d" presses choose index 2, Ship 3. Die(false) then leaves it under enemy fire
        // without shooting until it dies.
        Do("d", "d", "click LoadGame");
        Die(false);
        Transform ship = GameObject.Find("Player").transform;
        Vector3 at = ship.position;
        // Once the ship is dead its collider is off.
        Assert.False(ship.GetComponent<Collider2D>().enabled);
        Assert.Contains("effect Player Die(Clone)", Host.Print());
        // Moving and firing after death change nothing, and for 1.7 s the game scene is still the
        // one printed.
        Do("move 1 0", "fire", "wait 1.7");
        Assert.Equal(at, ship.position);
        Assert.NotEqual(new Vector3(0, 0, -10), Camera.main.transform.position);
        string frame = Host.Print();
        Assert.DoesNotContain("Shooting", frame);
        Assert.Contains("[Main Game Scene]", frame);
        // The score is read before the scene changes, so the Game Over screen must show the same
        // number.
        int score = Object.FindObjectOfType<UIManager>().GetScore();
        Do("wait 0.1");
        Host.Frame();
        frame = Host.Print();
        Assert.Contains("[Game Over]", frame);
        Assert.Contains("music: Game Over Music", frame);
        Assert.Contains("text Score: Scored :\\n" + score + "\n", frame);
    }

    // 10
    [Fact]
    public void HudFollowsHealthUltimateAndScore()
    {
        Do("a", "a", "click LoadGame");
        string frame = Host.Print();
        // Ship 6 starts at 250 of 250 health and 0 of 3 ultimate stacks, and the score is padded
        // to nine digits.
        Assert.Contains("slider Health Slider: 250/250\ntext Score: 000000000\nslider Ultimate Slider: 0/3\n", frame);
        Do("fire");
        // ToColumn(3) puts the ship beside the wave's way down, so it keeps scoring kills.
        ToColumn(3);
        Until(() => Object.FindObjectOfType<Ultimate>().GetUltimateStack() == 1);
        int score = Object.FindObjectOfType<UIManager>().GetScore();
        // The format 000000000 pads the score the same way the HUD does, so a score of 150 prints
        // as 000000150.
        Assert.Contains($"slider Health Slider: {Ship().GetHealth()}/250\ntext Score: {score:000000000}\nslider Ultimate Slider: 1/3\n", Host.Print());
    }

    // 11
    [Fact]
    public void SecondAndFourthKillsDropItems()
    {
        Do("a", "a", "click LoadGame", "fire");
        ToColumn(3);
        Until(() => GameObject.Find("Health Up(Clone)") != null);
        // The health item appears on the second kill.
        Assert.Equal(2, GameManager.instance.GetKillCount());
        Transform item = GameObject.Find("Health Up(Clone)").transform;
        // The item is placed exactly on one of its parent's Drop Point children.
        Assert.Contains(item.parent.Cast<Transform>(), point => point.name.StartsWith("Drop Point") && point.position == item.position);
        Host.Frame();
        // After one frame it has fallen 8 × 0.02 = 0.16 from y 6, to 5.84.
        Assert.Equal(6f - 8f * Time.deltaTime, item.position.y, 4);
        Until(() => GameObject.Find("Power Up(Clone)") != null);
        // The power-up appears on the fourth kill.
        Assert.Equal(4, GameManager.instance.GetKillCount());
    }

    // 12, with the power-up ending after five seconds.
    [Fact]
    public void PickUpsHealAndPowerUpForFiveSeconds()
    {
        Do("a", "a", "click LoadGame", "fire");
        ToColumn(3);
        // The health up heals 30 and stops at 250. For example, 200 before the pickup must end
        // between 225 and 230.
        int before = Catch("Health Up(Clone)");
        // An enemy shot landing in the same frame takes 5.
        Assert.InRange(Ship().GetHealth(), Math.Min(before + 30, 250) - 5, Math.Min(before + 30, 250));
        // Holding fire from here keeps the kills, and so a second power-up, away.
        Until(() => GameObject.Find("Power Up(Clone)") != null);
        // Fire is released so that no kill drops another power-up before this one is caught.
        Do("release");
        Catch("Power Up(Clone)");
        Assert.Matches("sounds: .*Power Up", Host.Print());
        // For 0.4 s of fire, five shooting sounds play and two power shots are on screen.
        Do("fire", "wait 0.4");
        string frame = Host.Print();
        Assert.Contains("Shooting x5", frame);
        Assert.Contains("Ship 6 Power Shot x2", frame);
        // The two waits fall on either side of the five seconds. At 4.2 s every pooled shot still
        // has the power sprite, and 0.3 s later each one is back to the plain sprite at scale 1.
        Do("release", "wait 4.2");
        Assert.All(Pool(), shot => Assert.Equal("Ship 6 Power Shot", shot.sprite.name));
        Do("wait 0.3");
        Assert.All(Pool(), shot => Assert.Equal("Ship 6 Shot", shot.sprite.name));
        Assert.All(Pool(), shot => Assert.Equal(1f, shot.transform.localScale.x));
    }

    // 12: healing stops at the ship's maximum.
    [Fact]
    public void HealingStopsAtTheShipsMaximum()
    {
        Do("click LoadGame");
        Health ship = Ship();
        int full = ship.GetHealth();
        // Ship 1 starts at 100. Taking 50 leaves 50, and healing 30 gives 80; a second 30 would
        // reach 110 but stops at 100.
        ship.TakeDamage(50);
        ship.Healing(30);
        Assert.Equal(full - 20, ship.GetHealth());
        ship.Healing(30);
        Assert.Equal(100, ship.GetHealth());
    }

    // 13, with two kills in one frame past five adding a stack and r doing nothing below three stacks.
    [Fact]
    public void UltimateAtThreeStacksHitsForFourSeconds()
    {
        Do("a", "a", "click LoadGame");
        Ultimate ultimate = Object.FindObjectOfType<Ultimate>();
        Until(() => Host.Live<Pathfinder>().Count() >= 2);
        // With the kill count set to 4, the two kills in one frame are the fifth and sixth.
        GameManager.instance.SetKillCount(4);
        foreach (Health enemy in Host.Live<Pathfinder>().Take(2).Select(p => p.GetComponent<Health>()).ToArray())
        {
            enemy.TakeDamage(100);
        }
        Host.Frame();
        Assert.Equal(1, ultimate.GetUltimateStack());
        Do("fire");
        ToColumn(3);
        Until(() => ultimate.GetUltimateStack() == 2);
        // At two stacks, "r" spawns no beam.
        Do("r");
        Assert.Null(GameObject.Find("Ultimate Beam(Clone)"));
        Until(() => ultimate.GetUltimateStack() == 3);
        // Releasing and waiting 2 s lets shots in flight land before the score is read.
        Do("release", "wait 2");
        UIManager uiManager = Object.FindObjectOfType<UIManager>();
        int score = uiManager.GetScore();
        double pressed = Host.time;
        Do("r");
        Transform beam = GameObject.Find("Ultimate Beam(Clone)").transform;
        // The beam appears 8 units above the ship.
        Assert.Equal(GameObject.Find("Player").transform.position + new Vector3(0, 8, 0), beam.position);
        // At 3.8 s the beam is still active and has scored. It must turn off between 3.95 and 4.05
        // s after the press.
        Do("wait 3.8");
        Assert.True(beam.gameObject.activeInHierarchy);
        Assert.True(uiManager.GetScore() > score);
        Until(() => !beam.gameObject.activeInHierarchy);
        Assert.InRange(Host.time - pressed, 3.95, 4.05);
        // A kill in that same frame may add a stack at once.
        Assert.InRange(ultimate.GetUltimateStack(), 0, 1);
    }

    // 14
    [Fact]
    public void GameOverButtonsQuitStartAgainAndGoBack()
    {
        Do("d", "d", "click LoadGame");
        Die(true);
        // Waiting 2.1 s passes the delay before Game Over. QuitGame then only sets
        // Host.QuitCalled.
        Do("wait 2.1", "click QuitGame");
        Assert.True(Host.QuitCalled);
        // The same UIManager lives through the scene changes, so its score carries over to Game
        // Over.
        UIManager uiManager = Object.FindObjectOfType<UIManager>();
        Assert.True(uiManager.GetScore() > 0);
        // Starting again from Game Over sets the score to 0.
        Do("click LoadGame");
        Assert.Contains("[Main Game Scene]", Host.Print());
        Assert.Equal(0, uiManager.GetScore());
        Die(true);
        Do("wait 2.1");
        int score = uiManager.GetScore();
        // Going back to the menu keeps the score.
        Do("click LoadMainMenu");
        string frame = Host.Print();
        Assert.Contains("[Main Menu]", frame);
        Assert.Contains("music: Menu Music", frame);
        Assert.Equal(score, uiManager.GetScore());
    }

    // 15
    [Fact]
    public void BackgroundScrollsAndStaysOneAcrossScenes()
    {
        SpriteScroller background = Object.FindObjectOfType<SpriteScroller>();
        Material material = background.GetComponent<SpriteRenderer>().material;
        float offset = material.mainTextureOffset.y;
        Host.Frame();
        // The texture offset grows by 0.5 a second, which is 0.01 in one frame.
        Assert.Equal(offset + 0.5f * Time.deltaTime, material.mainTextureOffset.y, 5);
        Do("click LoadManul");
        // Loading another scene leaves only the first scroller.
        Assert.Same(background, Assert.Single(Host.Live<SpriteScroller>()));
    }

    private static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            // The failure message is the command that was refused.
            Assert.True(Program.Do(command), command);
        }
    }

    private static void Until(Func<bool> done)
    {
        // The check runs before each frame, so a condition that already holds costs no frame. The
        // cap of 3000 frames × 0.02 s is 60 s.
        for (int frame = 0; !done(); frame++)
        {
            Assert.True(frame < 3000, "not within 60 s");
            Host.Frame();
        }
    }

    private static Health Ship()
    {
        // The Player is looked up on every call, since each game load makes a new ship.
        return GameObject.Find("Player").GetComponent<Health>();
    }

    private static IEnumerable<DamageDealer> EnemyShots()
    {
        return Host.Live<DamageDealer>().Where(d => d.name == "Enemy Shot(Clone)");
    }

    private static string Music()
    {
        // Single fails if the frame has no music line or more than one.
        return Host.Print().Split('\n').Single(line => line.StartsWith("music: "));
    }

    private static int Count(string text, string part)
    {
        return text.Split('\n').Count(line => line.StartsWith(part));
    }

    // Moves the ship from the middle to the left by half a unit a step: 4 steps put it under the first
    // wave's way down, 3 beside it.
    private static void ToColumn(int steps)
    {
        for (int i = 0; i < steps; i++)
        {
            Do("move -1 0");
        }
        // Moving 0 0 stops the ship where the steps left it.
        Do("move 0 0");
    }

    // Under the first wave's way down, the ship fires until it scores, if asked, then is hit until it dies.
    private static void Die(bool scoreFirst)
    {
        ToColumn(4);
        if (scoreFirst)
        {
            UIManager uiManager = Object.FindObjectOfType<UIManager>();
            // The score is taken before firing, so the wait ends on a new kill.
            int score = uiManager.GetScore();
            Do("fire");
            Until(() => uiManager.GetScore() > score);
            Do("release");
        }
        // Without fire the ship only takes hits, so this waits until its health is spent.
        Until(() => !Ship().IsAlive());
    }

    private static IEnumerable<SpriteRenderer> Pool()
    {
        // Host.components is read rather than Host.Live, so the checks cover every Ship 6 shot
        // clone, not just those on screen.
        return Host.components.OfType<SpriteRenderer>().Where(r => r.name == "Ship 6 Shot(Clone)");
    }

    // Steers under the falling item until it is picked up; returns the health just before.
    private static int Catch(string item)
    {
        Until(() => GameObject.Find(item) != null);
        GameObject target = GameObject.Find(item);
        GameObject ship = GameObject.Find("Player");
        int health = 0;
        while (target != null)
        {
            // The item must still be above y -4 on every frame, or it was missed.
            Assert.True(target.transform.position.y > -4f, "missed " + item);
            float dx = target.transform.position.x - ship.transform.position.x;
            // Health is read before each frame, so when the pickup ends the loop this holds the
            // value from just before it.
            health = Ship().GetHealth();
            // The ship steers toward the item at full speed, or stands still when within 0.1 of it
            // in x.
            ship.SendMessage("OnMove", new InputValue(new Vector2(Math.Abs(dx) < 0.1f ? 0 : Math.Sign(dx), 0)));
            Host.Frame();
        }
        // The ship is stopped so it does not keep drifting after the pickup.
        ship.SendMessage("OnMove", new InputValue(new Vector2(0, 0)));
        return health;
    }
}
