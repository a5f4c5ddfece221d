using System;
using System.Collections.Generic;
using System.Linq;
using ClusterBuster;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Issue 8: ClusterBuster played from its start. The scene's patterns: 0 gems, 1 enemies, 2 rocks, 3 power-ups,
// 4 patrol, 5 thrower, 6 chaser.
public class ClusterBusterTests : Play
{
    const int Gems = 0, PowerUps = 3, Chasers = 6;
    static PlayerInput Drill => ClusterBuster.GameManager.instance.playerInput;
    static float X => Drill.transform.position.x;
    static Bounds Box => Drill.GetComponent<Collider2D>().bounds;
    static T[] All<T>() where T : Component => Object.FindObjectsOfType<T>();
    static void Force(params int[] patterns) => Object.FindObjectOfType<Spawner>().forcePattern = patterns.ToList();
    int Distance => int.Parse(Text("DistanceText").Substring("Distance: ".Length));
    int Hearts => Enumerable.Range(0, 4).Count(i => Find("Heart" + i) != null && Find("Heart" + i).GetComponent<Image>().color == Color.white);
    bool Hears(string clip) => Host.Sounds().Any(s => s.StartsWith(clip + "@"));

    // Opens the game (tutorial seen) with the spawner held to `patterns`, and taps through the countdown.
    void Start(params int[] patterns)
    {
        ProgressTracker.SaveInt("ClusterBuster_tutorial", 1); if (Scene != "ClusterBuster") Load("ClusterBuster");
        if (patterns.Length > 0) Force(patterns); Tap(0, 0); Wait(2.2f);
    }

    // The same, the drill then steered to the left edge, out of the gems' way; hazards are put in its path.
    void StartAside()
    {
        Start(Gems); Drag(0, 0, -300, 0, 0.4f); Wait(2.5f); Assert.Equal(-800, Box.min.x, 1);
    }

    // A pattern object (or a random collectible's spawnable) put in the world as the spawner does.
    GameObject Place(string name, float x, float y)
    {
        var prefabs = Object.FindObjectOfType<Spawner>().spawnPatternGameObjects;
        var prefab = prefabs.FirstOrDefault(p => p.name == name)
            ?? prefabs.First(p => p.name == "RandomCollectible").GetComponent<RandomSpawn>().spawnables.First(p => p.name == name);
        return ObjectPool.SpawnGameObject(prefab, new Vector3(x, y, 0));
    }

    bool WaitFor(Func<bool> done, float seconds)
    {
        for (float end = Time.time + seconds; Time.time < end; EngineHost.Step()) if (done()) return true;
        return done();
    }

    // Earns tickets, unlocks the game, buys trophies (0-4; costumes equipped) in its cabinet and plays it.
    void Buy(params int[] trophies)
    {
        Load("SettingsMenu"); Click("EarnTicketsButton"); Load("GameSelectionMenu"); Click("ClusterBuster");
        Click("OkButton");
        var sure = Object.FindObjectsOfType<TMPro.TMP_Text>().First(t => t.text == "Are you sure?");
        sure.transform.parent.GetComponentsInChildren<Button>().First(b => b.name == "OkButton").onClick.Invoke();
        ProgressTracker.SaveInt("ClusterBuster_tutorial", 1); WaitForScene("ClusterBuster");
        Load("GameSelectionMenu"); Click("ClusterBuster"); Wait(0.5f);
        foreach (int i in trophies)
        {
            Click("ClusterBusterTrophy" + i);
            Click("BuyTrophyButton");
            if (i >= 3) Click("EquipTrophyButton");
            Click("CloseTrophyPanelButton");
        }
        Click("ClusterBusterPlay"); WaitForScene("ClusterBuster");
    }

    [Fact]
    public void Countdown_TapReadyGo_ThenTheDrillDigs()
    {
        ProgressTracker.SaveInt("ClusterBuster_tutorial", 1); Load("ClusterBuster");
        Assert.Equal("Tap to start", Text("CountdownText")); Wait(1); Assert.Equal(0, Distance);
        Tap(0, 0); Wait(0.2f); Assert.Equal("Ready?", Text("CountdownText"));
        Assert.True(WaitFor(() => Text("CountdownText") == "GO!", 2)); Wait(1.5f);
        Assert.Null(Text("CountdownText")); Assert.True(Distance > 0 && Hears("drill_idle_loop"));
    }

    [Fact]
    public void Tutorial_OnTheFirstRunOnly()
    {
        Load("ClusterBuster"); Tap(0, 0); Wait(2.2f); Assert.True(Shows("Drag left and right to steer the drill!"));
        Assert.Null(Find("ForcefieldButton")); Hold(0, 0, 0.5f);
        Assert.True(WaitFor(() => Shows("Hold the forcefield button"), 8));
        int d = Distance;
        Wait(1);
        Assert.Equal(d, Distance);   // held until the player tries the forcefield
        Assert.Empty(All<Enemy>());  // nothing spawned yet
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
        Start(Gems); Key("Escape"); Assert.NotNull(Find("PausePanel"));
        int d = Distance;
        Wait(1); Assert.Equal(d, Distance); Assert.False(Hears("drill_idle_loop"));
        Click("ResumeButton"); Wait(0.5f); Assert.Null(Find("PausePanel"));
        Assert.True(Distance > d && Hears("drill_idle_loop"));

        EngineHost.SendApplicationFocus(false); EngineHost.Step(); Assert.NotNull(Find("PausePanel")); d = Distance;
        Wait(1); EngineHost.SendApplicationFocus(true); Assert.Equal(d, Distance);
        Click("ResumeButton"); Wait(0.5f); Assert.True(Distance > d);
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
        Drag(0, 0, -300, 0, 0.4f); Wait(1); Assert.True(X < right && background.position.y != bg && Distance > 25);
    }

    [Fact]
    public void Patterns_SpawnBy1500UnitsDug_LaterOnesAfterTheirDelay()
    {
        ProgressTracker.SaveInt("ClusterBuster_tutorial", 1); Load("ClusterBuster");
        int Spawned() => Log.ToString().Split('\n').Count(l => l.StartsWith("[Pattern Spawner]"));
        Wait(3);
        Assert.Equal(1, Spawned());   // the first one waits below the map
        Tap(0, 0); Wait(14.2f);
        Assert.InRange(Spawned(), Distance / 15, Distance / 15 + 2);   // 1500 units = 15 of distance
        Assert.DoesNotContain("(patrol)", Log.ToString()); Assert.DoesNotContain("(chaser)", Log.ToString());
        Assert.True(WaitFor(() => Log.ToString().Contains("(patrol)") || Log.ToString().Contains("(thrower)"), 20));
    }

    [Fact]
    public void Enemies_ChaserThrowerPatroller_EachHitCostsAHeart_ThenLost()
    {
        StartAside();
        int tickets = Tickets;
        var patroller = Place("HorizontalPatroller", X + 700, -400).transform;
        var chaser = Place("DroppingChaser", X + 300, -1400).transform;
        Assert.True(WaitFor(() => chaser.position.y > 1000, 1));   // drops in from the top
        Assert.True(WaitFor(() => Hearts == 2, 4)); Assert.True(Hears("cluster_chaser_death"));
        var xs = new List<float>();
        for (int i = 0; i < 60; i++) { xs.Add(patroller.position.x); EngineHost.Step(); }
        Assert.True(xs.Max() - xs.Min() > 300);

        Place("RockThrower", X + 250, -800); Assert.True(WaitFor(() => All<Bullet>().Length > 0, 4));
        var bullet = All<Bullet>()[0].transform;
        float far = Vector2.Distance(bullet.position, Drill.transform.position);
        EngineHost.Step(); Assert.True(Vector2.Distance(bullet.position, Drill.transform.position) < far);
        Assert.True(WaitFor(() => Hearts == 1, 3)); Wait(1.5f); Place("Enemy", X, -200);
        Assert.True(WaitFor(() => Hearts == 0, 3));

        Wait(0.5f); Assert.True(Shows("Game Over"));
        int d = Distance;
        Wait(1);
        Assert.Equal(d, Distance);   // paused
        Assert.True(WaitFor(() => Shows("Watch an ad to continue?"), 2));
        Assert.Equal(d, Object.FindObjectOfType<GameOverUI>().GetScore());
        Assert.Equal(tickets, Tickets);   // no kills, no tickets
    }

    [Fact]
    public void Rock_KnocksBackAndSlows_HitsAgainUnlessAvoided()
    {
        StartAside();
        var rock = Place("Rock", X, -200).transform;
        float Scroll() { float y = rock.position.y; EngineHost.Step(); return (rock.position.y - y) / EngineHost.FrameTime; }
        float full = Scroll();
        Assert.True(WaitFor(() => Hearts == 2, 3)); Assert.True(Hears("rock_hit"));
        Assert.True(Scroll() < 0);   // knocked back: the world goes back down
        Wait(0.5f);
        Assert.InRange(Scroll(), 0, full * 0.7f);   // then picks up speed again
        Wait(0.5f); Assert.Equal(full, Scroll(), 1); Assert.True(WaitFor(() => Hearts == 1, 3));
    }

    [Fact]
    public void Gems_TenBoost_RammingPays10Tickets_GemsAddFuel()
    {
        Start(Gems);
        var fill = Find("BoostFill").transform;
        Assert.True(WaitFor(() => fill.localScale.x > 0.05f, 4)); Assert.True(WaitFor(() => Drill.boosting, 6));
        Assert.True(Hears("drill_boost") || Hears("drill_boost_loop"));
        Force(PowerUps);   // no more gems
        Wait(1);
        Assert.True(Camera.main.orthographicSize > 1024);   // zoomed out
        int tickets = Tickets;
        Place("Enemy", 0, -300); Place("Rock", 0, -900); Wait(2.5f);
        Assert.Equal("Enemies: 1", Text("EnemiesText")); Assert.Equal(3, Hearts); Place("Gem", 0, -100);
        bool refuelled = false;
        for (float last = fill.localScale.x, end = Time.time + 1.5f; Time.time < end; last = fill.localScale.x, EngineHost.Step())
            refuelled |= fill.localScale.x > last + 0.05f;
        Assert.True(refuelled);   // the bar drains while boosting; a gem puts back a second

        Force(Chasers);   // until the boost is over and the game lost
        Assert.True(WaitFor(() => Shows("Game Over"), 40));
        int kills = int.Parse(Text("EnemiesText").Substring("Enemies: ".Length));
        Assert.True(kills >= 1); Assert.Equal(tickets + 10 * kills, Tickets);
    }

    [Fact]
    public void Forcefield_HoldRelease_KillsInside_4sCooldown()
    {
        StartAside();
        var near = new[] { Place("Enemy", X + 250, -100), Place("Enemy", X + 300, 200) };
        var far = Place("Enemy", X + 300, -1400);
        var circle = Find("Forcefield").transform;
        var button = Find("ForcefieldButton").GetComponent<Button>();
        Down(550, -850); Wait(0.5f); Assert.Equal(1.06f, circle.localScale.x, 2); Up(550, -850); Wait(1);
        Assert.All(near, e => Assert.False(e.activeSelf)); Assert.True(far.activeSelf);
        Assert.Equal("Enemies: 0", Text("EnemiesText")); Assert.False(button.interactable);
        Assert.InRange(Find("ForcefieldCooldown").transform.localScale.x, 0.2f, 0.5f); Hold(550, -850, 0.5f);
        Assert.Equal(0, circle.localScale.x);   // cooling down
        Wait(2.5f); Assert.True(button.interactable);
    }

    [Fact]
    public void HeartPickup_RestoresALostHeart()
    {
        StartAside(); Place("Enemy", X, -200); Assert.True(WaitFor(() => Hearts == 2, 3)); Wait(1.5f);
        Place("DroppedHeart", X, -200); Assert.True(WaitFor(() => Hearts == 3, 3));
        Assert.True(Hears("heart_pickup"));
    }

    [Fact]
    public void Trophy1_RoadiePickupsClearTheScreen()
    {
        Buy(0); Start(PowerUps); Assert.True(WaitFor(() => Hears("roadie_pickup"), 40));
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
        Buy(2); Start(PowerUps); Assert.True(WaitFor(() => Hears("cathands_pickup"), 40));
        var patroller = Place("HorizontalPatroller", -500, -400).transform;
        EngineHost.Step();
        float x = patroller.position.x;
        EngineHost.Step();
        Assert.Equal(350f / 1.5f / 2 / 30, Mathf.Abs(patroller.position.x - x), 1);   // half its patrol speed
        int seen = 0;
        for (float end = Time.time + 15; Time.time < end; EngineHost.Step()) seen += All<CatHandsPowerUp>().Length;
        Assert.Equal(0, seen);   // none for 20 s after a use
    }

    [Fact]
    public void Trophies4And5_DressTheDrill()
    {
        Buy(3); Assert.True(Find("cluster_steven") != null && Find("cluster_drill") == null);
        Load("GameSelectionMenu"); Click("ClusterBuster"); Wait(0.5f); Click("ClusterBusterTrophy3");
        Click("EquipTrophyButton");   // takes Steven's drill off
        Click("ClusterBusterTrophy4"); Click("BuyTrophyButton"); Click("EquipTrophyButton");
        Click("ClusterBusterPlay"); WaitForScene("ClusterBuster");
        Assert.True(Find("cluster_peridot") != null && Find("cluster_steven") == null);
    }

    [Fact]
    public void ContinueAfterAd_RefillsHearts_DigsOn()
    {
        StartAside();
        for (int i = 0; i < 3; i++) { Place("Enemy", X, -200); Wait(2); }
        Assert.True(WaitFor(() => Shows("Watch an ad to continue?"), 4)); Click("ContinueButton");
        Assert.True(WaitFor(() => Text("CountdownText") == "Ready?", 3)); Assert.Equal(3, Hearts); Wait(2.5f);
        int d = Distance;
        Wait(1); Assert.True(Distance > d && !Shows("Game Over"));
    }

    [Fact]
    public void RandomCollectible_TrophyPowerUpsOnlyWhenBought()
    {
        Start();
        var random = Place("RandomCollectible", 0, -3000).GetComponent<RandomCollectible>();
        var spawns = Enumerable.Range(0, 400).Select(i => random.GetSpawn()).ToList();
        Assert.DoesNotContain(1, spawns); Assert.DoesNotContain(2, spawns);
        Assert.Contains(3, spawns);   // hearts
        Assert.Contains(0, spawns);
    }
}
