/*
 * Plays the ClusterBuster scene, where a drill steered by dragging digs down while the spawner
 * feeds it patterns of gems, enemies, rocks and power-ups. Start opens the game with the spawner
 * held to chosen patterns, and StartAside parks the drill at the left edge. Place drops objects
 * from the spawner's own prefab list at chosen spots so each hazard meets the drill on cue.
 * Hearts, Distance and Hears read state from the HUD and the host's sound log, and Buy sets up
 * trophies first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClusterBuster;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// ClusterBuster played from its start. The scene's patterns: 0 gems, 1 enemies, 2 rocks, 3 power-ups,
// 4 patrol, 5 thrower, 6 chaser.
public class ClusterBusterTests : Play
{
    const int Gems = 0, PowerUps = 3, Chasers = 6;
    static PlayerInput Drill => ClusterBuster.GameManager.instance.playerInput;
    static float X => Drill.transform.position.x;
    static Bounds Box => Drill.GetComponent<Collider2D>().bounds;
    static void Force(params int[] patterns) => Object.FindObjectOfType<Spawner>().forcePattern = patterns.ToList();
    int Distance => int.Parse(Text("DistanceText").Substring("Distance: ".Length));
    /// <summary>
    /// Counts filled hearts: Heart0 to Heart3 that exist and are drawn pure white, so a heart in
    /// another tint or a missing fourth slot does not count.
    /// </summary>
    int Hearts => Enumerable.Range(0, 4).Count(i => Find("Heart" + i) != null && Find("Heart" + i).GetComponent<Image>().color == Color.white);
    /// <summary>
    /// Each sound is logged as its clip name followed by @, so the prefix match finds any play of
    /// that clip.
    /// </summary>
    bool Hears(string clip) => Host.Sounds().Any(s => s.StartsWith(clip + "@"));

    // Opens the game (tutorial seen) with the spawner held to `patterns`, and taps through the countdown.
    void Start(params int[] patterns) => StartGame("ClusterBuster", 2.2f, setup: () => { if (patterns.Length > 0) Force(patterns); });

    // The same, the drill then steered to the left edge, out of the gems' way; hazards are put in its path.
    void StartAside()
    {
        // Dragging 300 left and waiting lets the drill reach the map's left edge at -800, out of
        // the gems' way.
        Start(Gems); Drag(0, 0, -300, 0, 0.4f); Wait(2.5f); Assert.Equal(-800, Box.min.x, 1);
    }

    // A pattern object (or a random collectible's spawnable) put in the world as the spawner does.
    GameObject Place(string name, float x, float y)
    {
        var prefabs = Object.FindObjectOfType<Spawner>().spawnPatternGameObjects;
        // Names missing from the pattern list are looked up among the RandomCollectible's
        // spawnables; a name in neither makes First throw.
        var prefab = prefabs.FirstOrDefault(p => p.name == name)
            ?? prefabs.First(p => p.name == "RandomCollectible").GetComponent<RandomSpawn>().spawnables.First(p => p.name == name);
        return ObjectPool.SpawnGameObject(prefab, new Vector3(x, y, 0));
    }

    // Earns tickets, unlocks the game, buys trophies (0-4; costumes equipped) in its cabinet and plays it.
    void Buy(params int[] trophies) => BuyTrophies("ClusterBuster", trophies, 3, 4);

    [Fact]
    public void Countdown_TapReadyGo_ThenTheDrillDigs()
    {
        TapReadyGo("ClusterBuster", () => Assert.Equal(0, Distance)); Wait(1.5f);
        Assert.Null(Text("CountdownText")); Assert.True(Distance > 0 && Hears("drill_idle_loop"));
    }

    [Fact]
    public void Tutorial_OnTheFirstRunOnly()
    {
        Load("ClusterBuster"); Tap(0, 0); Wait(2.2f); Assert.True(Shows("Drag left and right to steer the drill!"));
        // Holding the centre is the steering step. The forcefield hint follows, and digging stops
        // until the forcefield is tried.
        Assert.Null(Find("ForcefieldButton")); Hold(0, 0, 0.5f);
        Assert.True(Within(8, () => Shows("Hold the forcefield button")));
        int d = Distance;
        Wait(1);
        Assert.Equal(d, Distance);   // held until the player tries the forcefield
        Assert.Empty(All<Enemy>());  // nothing spawned yet
        // (550, -850) is where the forcefield button is held in every test here; holding it there
        // resumes digging.
        Hold(550, -850, 0.5f); Wait(0.5f);
        Assert.True(Shows("Collect gems to fill the boost bar!") && Distance > d); Wait(6);
        Assert.Null(Find("Tutorial"));
        Assert.Contains(All<Entity>(), e => e.name == "Gem" || e is Enemy || e is Rock);   // spawning began

        Restart("ClusterBuster"); Tap(0, 0); Wait(2.2f); Assert.False(Shows("Drag left and right"));
        Assert.NotNull(Find("ForcefieldButton"));
    }

    [Fact]
    public void Pause_ByEscapeAndFocusLoss_ResumeGoesOn()
    {
        Start(Gems);
        PauseByEscapeAndFocusLoss(() => Distance, paused: () => Assert.False(Hears("drill_idle_loop")),
            resumed: (d, now) => Assert.True(now > d && Hears("drill_idle_loop")));
    }

    [Fact]
    public void Steering_SidewaysWithinTheMap_AtItsHeight_WorldScrolls()
    {
        Start(Gems);
        var background = Find("Background0").transform;
        float bg = background.position.y, y = Drill.transform.position.y;
        Drag(0, 0, 200, 0, 0.3f); Wait(0.5f);
        Assert.True(X > 50 && Drill.transform.eulerAngles.z > 10);   // turned right, heading right
        Wait(4);
        Assert.Equal(800, Box.max.x, 1);               // held at the map's edge (1600 wide)
        Assert.Equal(y, Drill.transform.position.y);  // digs on at its height
        float right = X;
        // Steering back left moves the drill off the edge, while the background has scrolled and
        // the distance has grown.
        Drag(0, 0, -300, 0, 0.4f); Wait(1); Assert.True(X < right && background.position.y != bg && Distance > 25);
    }

    [Fact]
    public void Patterns_SpawnBy1500UnitsDug_LaterOnesAfterTheirDelay()
    {
        ProgressTracker.SaveInt("ClusterBuster_tutorial", 1); Load("ClusterBuster");
        // Counts log lines that start with the spawner's tag; with the tutorial marked seen and no
        // tap yet, one pattern is already logged.
        int Spawned() => Log.ToString().Split('\n').Count(l => l.StartsWith("[Pattern Spawner]"));
        Wait(3);
        Assert.Equal(1, Spawned());   // the first one waits below the map
        Tap(0, 0); Wait(14.2f);
        // The spawner places one pattern per 1500 units dug, and 1500 units show as 15 of
        // distance, so at a distance of 45 the count is between 3 and 5.
        Assert.InRange(Spawned(), Distance / 15, Distance / 15 + 2);   // 1500 units = 15 of distance
        Assert.DoesNotContain("(patrol)", Log.ToString()); Assert.DoesNotContain("(chaser)", Log.ToString());
        Assert.True(Within(20, () => Log.ToString().Contains("(patrol)") || Log.ToString().Contains("(thrower)")));
    }

    [Fact]
    public void Enemies_ChaserThrowerPatroller_EachHitCostsAHeart_ThenLost()
    {
        StartAside();
        int tickets = Tickets;
        var patroller = Place("HorizontalPatroller", X + 700, -400).transform;
        var chaser = Place("DroppingChaser", X + 300, -1400).transform;
        // Placed 1400 below, the chaser appears above 1000 within a second, entering from the top.
        Assert.True(Within(1, () => chaser.position.y > 1000));   // drops in from the top
        Assert.True(Within(4, () => Hearts == 2)); Assert.True(Hears("cluster_chaser_death"));
        var xs = new List<float>();
        // Records the patroller's x over 60 steps; a spread of more than 300 shows it patrols
        // sideways.
        for (int i = 0; i < 60; i++) { xs.Add(patroller.position.x); EngineHost.Step(); }
        Assert.True(xs.Max() - xs.Min() > 300);

        Place("RockThrower", X + 250, -800); Assert.True(Within(4, () => All<Bullet>().Length > 0));
        var bullet = All<Bullet>()[0].transform;
        float far = Vector2.Distance(bullet.position, Drill.transform.position);
        // One step later the bullet is nearer the drill, so it is aimed at the drill.
        EngineHost.Step(); Assert.True(Vector2.Distance(bullet.position, Drill.transform.position) < far);
        Assert.True(Within(3, () => Hearts == 1)); Wait(1.5f); Place("Enemy", X, -200);
        Assert.True(Within(3, () => Hearts == 0));

        Wait(0.5f); Assert.True(Shows("Game Over"));
        int d = Distance;
        Wait(1);
        Assert.Equal(d, Distance);   // paused
        Assert.True(Within(2, () => Shows("Watch an ad to continue?")));
        // The game-over score is the distance, and since no enemy was killed the balance stays
        // put.
        Assert.Equal(d, Object.FindObjectOfType<GameOverUI>().GetScore());
        Assert.Equal(tickets, Tickets);   // no kills, no tickets
    }

    [Fact]
    public void Rock_KnocksBackAndSlows_HitsAgainUnlessAvoided()
    {
        StartAside();
        var rock = Place("Rock", X, -200).transform;
        // Scroll gives the rock's vertical speed per second over one step, which is the rate the
        // world moves past the drill; a negative value means the world is going back.
        float Scroll() { float y = rock.position.y; EngineHost.Step(); return (rock.position.y - y) / EngineHost.FrameTime; }
        float full = Scroll();
        Assert.True(Within(3, () => Hearts == 2)); Assert.True(Hears("rock_hit"));
        Assert.True(Scroll() < 0);   // knocked back: the world goes back down
        Wait(0.5f);
        Assert.InRange(Scroll(), 0, full * 0.7f);   // then picks up speed again
        Wait(0.5f); Assert.Equal(full, Scroll(), 1); Assert.True(Within(3, () => Hearts == 1));
    }

    [Fact]
    public void Gems_TenBoost_RammingPays10Tickets_GemsAddFuel()
    {
        Start(Gems);
        var fill = Find("BoostFill").transform;
        Assert.True(Within(4, () => fill.localScale.x > 0.05f)); Assert.True(Within(6, () => Drill.boosting));
        Assert.True(Hears("drill_boost") || Hears("drill_boost_loop"));
        Force(PowerUps);   // no more gems
        Wait(1);
        Assert.True(Camera.main.orthographicSize > 1024);   // zoomed out
        int tickets = Tickets;
        Place("Enemy", 0, -300); Place("Rock", 0, -900); Wait(2.5f);
        // While boosting, the enemy ahead is rammed and counted, and the rock takes no heart.
        Assert.Equal("Enemies: 1", Text("EnemiesText")); Assert.Equal(3, Hearts); Place("Gem", 0, -100);
        bool refuelled = false;
        // Watches for 1.5 s, flagging any step where the bar jumps by more than 0.05.
        for (float last = fill.localScale.x, end = Time.time + 1.5f; Time.time < end; last = fill.localScale.x, EngineHost.Step())
            refuelled |= fill.localScale.x > last + 0.05f;
        Assert.True(refuelled);   // the bar drains while boosting; a gem puts back a second

        Force(Chasers);   // until the boost is over and the game lost
        Assert.True(Within(40, () => Shows("Game Over")));
        int kills = int.Parse(Text("EnemiesText").Substring("Enemies: ".Length));
        // Each kill pays 10 tickets, so 2 kills add 20.
        Assert.True(kills >= 1); Assert.Equal(tickets + 10 * kills, Tickets);
    }

    // An enemy without an animation layer threw while the drill boosted,
    // and stayed on when rammed.
    [Fact]
    public void Boost_RamsAnEnemyWithoutAnimationLayer()
    {
        Start(Gems); Assert.True(Within(10, () => Drill.boosting)); Force(PowerUps);
        var prefab = Object.FindObjectOfType<Spawner>().spawnPatternGameObjects.First(p => p.name == "Enemy");
        // Instantiated directly rather than from the pool, with its AnimationLayer removed before
        // the ram.
        var plain = Object.Instantiate(prefab, new Vector3(X, -900, 0), Quaternion.identity);
        Object.DestroyImmediate(plain.GetComponent<AnimationLayer>());
        Assert.True(Within(3, () => Text("EnemiesText") == "Enemies: 1"));   // rammed
        Assert.True(Within(1.2f, () => plain == null)); Assert.DoesNotContain("NullReferenceException", Log.ToString());
    }

    [Fact]
    public void Forcefield_HoldRelease_KillsInside_4sCooldown()
    {
        StartAside();
        var near = new[] { Place("Enemy", X + 250, -100), Place("Enemy", X + 300, 200) };
        var far = Place("Enemy", X + 300, -1400);
        var circle = Find("Forcefield").transform;
        var button = Find("ForcefieldButton").GetComponent<Button>();
        // Holding the button for 0.5 s grows the circle to a scale of 1.06; the release sets it
        // off.
        Down(550, -850); Wait(0.5f); Assert.Equal(1.06f, circle.localScale.x, 2); Up(550, -850); Wait(1);
        Assert.All(near, e => Assert.False(e.activeSelf)); Assert.True(far.activeSelf);
        // Forcefield kills leave the enemy counter at 0, and the button is disabled while the
        // cooldown bar fills.
        Assert.Equal("Enemies: 0", Text("EnemiesText")); Assert.False(button.interactable);
        Assert.InRange(Find("ForcefieldCooldown").transform.localScale.x, 0.2f, 0.5f); Hold(550, -850, 0.5f);
        Assert.Equal(0, circle.localScale.x);   // cooling down
        // About 4 s after the release the button works again.
        Wait(2.5f); Assert.True(button.interactable);
    }

    [Fact]
    public void HeartPickup_RestoresALostHeart()
    {
        StartAside(); Place("Enemy", X, -200); Assert.True(Within(3, () => Hearts == 2)); Wait(1.5f);
        Place("DroppedHeart", X, -200); Assert.True(Within(3, () => Hearts == 3));
        Assert.True(Hears("heart_pickup"));
    }

    [Fact]
    public void Trophy1_RoadiePickupsClearTheScreen()
    {
        Buy(0); Start(PowerUps); Assert.True(Within(40, () => Hears("roadie_pickup")));
        var enemies = All<Enemy>();
        Assert.NotEmpty(enemies); Wait(1); Assert.All(enemies, e => Assert.False(e.gameObject.activeSelf));
    }

    [Fact]
    public void Trophy2_AddsAnExtraHeart()
    {
        Buy(1); StartAside(); Assert.Equal(4, Hearts);
        for (int i = 0; i < 3; i++) { Place("Enemy", X, -200); Wait(2); }
        Assert.Equal(1, Hearts); Assert.False(Shows("Game Over"));
    }

    [Fact]
    public void Trophy3_CatHandsSlowEnemies_CooldownRestartsAfterUse()
    {
        Buy(2); Start(PowerUps); Assert.True(Within(40, () => Hears("cathands_pickup")));
        var patroller = Place("HorizontalPatroller", -500, -400).transform;
        EngineHost.Step();
        float x = patroller.position.x;
        EngineHost.Step();
        // 350 / 1.5 is the patroller's usual speed in units a second. Halved and spread over 30
        // steps a second, that is about 3.9 units a step.
        Assert.Equal(350f / 1.5f / 2 / 30, Mathf.Abs(patroller.position.x - x), 1);   // half its patrol speed
        int seen = 0;
        // Counts every CatHandsPowerUp seen over 15 s of steps; none may appear after the one
        // already used.
        for (float end = Time.time + 15; Time.time < end; EngineHost.Step()) seen += All<CatHandsPowerUp>().Length;
        Assert.Equal(0, seen);   // none for 20 s after a use
    }

    [Fact]
    public void Trophies4And5_DressTheDrill()
    {
        Buy(3); Assert.True(Find("cluster_steven") != null && Find("cluster_drill") == null);
        // Shopping again turns trophy 3 off and trophy 4 on, which swaps the worn costume object.
        OpenCabinet("ClusterBuster"); Shop("ClusterBuster", new[] { 3, 4 }, 3, 4);   // Steven's drill off, 4 on
        Assert.True(Find("cluster_peridot") != null && Find("cluster_steven") == null);
    }

    [Fact]
    public void ContinueAfterAd_RefillsHearts_DigsOn()
    {
        StartAside();
        for (int i = 0; i < 3; i++) { Place("Enemy", X, -200); Wait(2); }
        Assert.True(Within(4, () => Shows("Watch an ad to continue?"))); 
        // The refill has happened by the time the continue returns: three hearts again.
        ContinueAfterAd(() => Assert.Equal(3, Hearts));
        int d = Distance;
        Wait(1); Assert.True(Distance > d && !Shows("Game Over"));
    }

    [Fact]
    public void RandomCollectible_TrophyPowerUpsOnlyWhenBought()
    {
        Start();
        var random = Place("RandomCollectible", 0, -3000).GetComponent<RandomCollectible>();
        // Draws 400 spawn choices with no trophy bought: choices 1 and 2, the trophy power-ups,
        // never come, while 0 and 3 both do.
        var spawns = Enumerable.Range(0, 400).Select(i => random.GetSpawn()).ToList();
        Assert.DoesNotContain(1, spawns); Assert.DoesNotContain(2, spawns);
        Assert.Contains(3, spawns);   // hearts
        Assert.Contains(0, spawns);
    }
}
