/*
 * Drives GauntletSmash through the Play base helpers for input and timing, and reads the game's
 * state from GameManager.instance. The small properties look up the player, lives, living enemies,
 * the punch and the score keeper again on every access, so they still work after a restart.
 * PunchAt and Fight turn a target enemy into a timed hold and release. HoldWave and Place freeze
 * the spawned wave and add motionless enemies at chosen x positions, so a test decides what Garnet
 * hits. Most tests open the game with Start or TapReadyGo before using these helpers.
 */
using System;
using System.Linq;
using GauntletSmash;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GM = GauntletSmash.GameManager;
using Object = UnityEngine.Object;

public class GauntletSmashTests : Play
{
    static PlayerInput Player => GM.instance.player;
    static int Lives => Player.GetComponent<PlayerHealth>().GetHealth();
    /// <summary>
    /// Recomputed on each access and excludes enemies whose IsDead is true, so Length drops as soon
    /// as one dies, even while its object is still in the scene.
    /// </summary>
    static Enemy[] Enemies => Object.FindObjectsOfType<Enemy>().Where(e => !e.IsDead()).ToArray();
    static PunchScript Punch => Object.FindObjectOfType<PunchScript>();
    static PlayerScore Score => GM.instance.scoreKeeper;
    /// <summary>
    /// An active wave-clear panel is what the tests treat as the end of a wave; Fight also holds
    /// its punches while the panel shows.
    /// </summary>
    bool Cleared() => Active("WaveClearPanel");

    // Opens the game (its tutorial already seen unless `tutorial`) and taps through the countdown.
    void Start(bool tutorial = false) => StartGame("GauntletSmash", 2.6f, tutorial);

    // Holds e's side and lets go when the meter reaches e (where it will be when Garnet's dash ends).
    void PunchAt(Enemy e)
    {
        // An enemy at exactly x = 0 counts as being on the right.
        int dir = e.transform.position.x < 0 ? -1 : 1;
        var meter = dir < 0 ? Player.rangeMeterLeft : Player.rangeMeterRight;
        Down(dir * 500, 0);
        // The loop is capped at 60 steps, so the finger is lifted even if the meter never reaches
        // the enemy.
        for (int i = 0; i < 60; i++)
        {
            // Release once reach covers the enemy's distance minus how far it walks during the
            // dash, estimated as speed times (reach - 100) / 1500. Example: an enemy at -600 with
            // speed 150 and a meter of 460 gives reach 510, and 600 - 150 * 410 / 1500 = 559, so
            // the hold goes on. At reach 560 the target is 554, and the finger lifts.
            float reach = meter.sizeDelta.x + 50;
            if (reach >= Mathf.Abs(e.transform.position.x) - Mathf.Abs(e.GetSpeed().x) * (reach - 100) / 1500f) break;
            EngineHost.Step();
        }
        Up(dir * 500, 0);
    }

    // Plays: punches the nearest enemy in reach whenever Garnet stands ready, until `done` (or `seconds` pass).
    void Fight(Func<bool> done, float seconds = 60)
    {
        // The time limit uses game time from Time.time, and done is checked before each punch
        // attempt.
        for (float end = Time.time + seconds; Time.time < end && !done();)
        {
            // Picks the nearest enemy within 800 of the centre; enemies further out are left
            // walking.
            var e = Enemies.Where(x => Mathf.Abs(x.transform.position.x) < 800).OrderBy(x => Mathf.Abs(x.transform.position.x)).FirstOrDefault();
            // Punches only while Garnet is back at x = 0, the game runs and no wave-clear panel
            // shows. Otherwise it steps one frame, so time still advances toward the limit.
            if (e != null && Player.transform.position.x == 0 && !GM.instance.IsPaused() && !Cleared()) PunchAt(e);
            else EngineHost.Step();
        }
    }

    // The wave's walkers stand still off-screen, out of the way of the enemies a test places.
    static void HoldWave() { foreach (var w in Enemies) w.SetSpeed(Vector2.zero); }

    static RandomSpawner Prefabs => GM.instance.spawner.GetComponent<RandomSpawner>();

    // A standing enemy from `prefab` at x, joined to the wave as the spawners do.
    Enemy Place(GameObject prefab, float x)
    {
        // Spawning at y = -460 and parenting under the spawner puts the enemy in the same place
        // and hierarchy as the wave's own walkers.
        var go = ObjectPool.SpawnGameObject(prefab, new Vector3(x, -460, 0));
        go.transform.SetParent(GM.instance.spawner.transform);
        var e = go.GetComponent<Enemy>();
        e.FaceCorrectWay();
        // Speed is zeroed after one engine step, so the test's zero speed is the one that stays,
        // not one set during that first frame.
        EngineHost.Step();
        e.SetSpeed(Vector2.zero);
        return e;
    }

    [Fact]
    public void Countdown_TapToStart_Ready_Go()
    {
        TapReadyGo("GauntletSmash");
        Wait(1);
        Assert.False(GM.instance.IsPaused());
        Assert.Equal("Wave 1", Text("WaveText"));
        Assert.Equal(2, Enemies.Length);
    }

    [Fact]
    public void Pause_ByEscapeAndFocusLoss_ResumeButton()
    {
        Start();
        var e = Enemies[0].transform;
        // The enemy's x is the value the pause helper watches while the game is paused and after
        // it resumes.
        PauseByEscapeAndFocusLoss(() => e.position.x);
    }

    [Fact]
    public void Tutorial_OnFirstRun_NotAfter()
    {
        Start(tutorial: true);
        Assert.Equal("Hold a side of the screen, then let go to punch!", Text("TutorialHold"));
        Assert.Empty(Enemies);
        Hold(-500, 0, 1.2f);
        Wait(3);
        var enemy = Assert.Single(Enemies);
        Assert.True(enemy.transform.position.x < -1000);
        Assert.True(Shows("Punch the enemy when it gets close!"));
        // Plays until the tracker records the tutorial as done. Lives must still be 3 afterwards,
        // so the tutorial enemy is beaten without cost.
        Fight(() => ProgressTracker.GetInt("GauntletSmash_tutorial") == 1, 30);
        Assert.Equal(3, Lives);
        Assert.Contains("Spawning pattern 0", Log.ToString());

        // On the second run the tutorial flag is already set, so one tap leads straight to the
        // countdown and wave 1.
        Restart("GauntletSmash");
        Tap(0, 0);
        Wait(2.2f);
        Assert.False(Active("TutorialHold"));
        Assert.Equal("Wave 1", Text("WaveText"));
    }

    [Fact]
    public void Trophies_CostumesWidenAndDoubleThePunch()
    {
        string[] costumes = { "guantlet_brassknuckles", "guantlet_meatbeat", "gauntlet_sardonyx", "guantlet_answer", "guantlet_1800s" };
        // The punch's x scale expected with each costume, in the same order as the costumes.
        float[] radius = { 1, 1.5f, 2, 1, 1 };
        EarnTickets();
        for (int i = 0; i < 5; i++)
        {
            OpenCabinet("GauntletSmash");
            if (i > 0) { Click("GauntletSmashTrophy" + (i - 1)); Click("EquipTrophyButton"); }   // unequip the last one
            Click("GauntletSmashTrophy" + i);
            Click("BuyTrophyButton");
            Click("EquipTrophyButton");
            Assert.Equal("Unequip", Text("EquipText"));
            Click("CloseTrophyPanelButton");
            Shop("GauntletSmash", new int[0]);
            Wait(0.5f);
            // The costume must be applied both to PlayerCostume and to the visible object, and the
            // default gauntlet object must be hidden.
            Assert.Equal(costumes[i], Player.GetComponent<PlayerCostume>().GetCostume());
            Assert.True(Active(costumes[i]) && !Active("gauntlet"));
            Assert.Equal(radius[i], Punch.transform.localScale.x);
            if (i == 0 || i == 2)   // a tough enemy (2 health) falls to one punch with the double damage of 3 only
            {
                Tap(0, 0);
                Wait(2.6f);
                HoldWave();
                var tough = Place(Prefabs.toughPrefab, -500);
                PunchAt(tough);
                Wait(0.5f);
                Assert.Equal(i == 2, tough.IsDead());
            }
        }
        Assert.Equal(10000 - 1000 - 6600, Tickets);
        Assert.DoesNotContain("Exception", Log.ToString());
    }

    [Fact]
    public void Losing_PausesAndShowsTheRunsScoreAndTickets()
    {
        Start();
        Fight(Cleared);
        // Read right after the clear; the shared ticket count stays 0 because wave tickets are
        // paid out only at game over.
        int score = Score.GetWaveScore(), tickets = Score.GetWaveTickets();
        Assert.True(score > 0 && tickets > 0);
        Assert.Equal(0, Tickets);
        Wait(6);   // wave 2 walks in; Garnet does nothing
        // Within polls for up to 30 s while the second wave walks into Garnet unopposed.
        Within(30, () => Lives == 0);
        Assert.Equal(0, Lives);
        Wait(0.7f);
        Assert.True(GM.instance.IsPaused());
        Assert.Equal("Game Over", Text("GameOverLabel"));
        Wait(2);
        // The tally screen must show the score and tickets read at the first clear, and the ticket
        // count then equals them.
        Tally("GauntletSmash", score, tickets);
        Assert.Equal(tickets, Tickets);
    }

    [Fact]
    public void ContinueAfterAd_RefillsHeartsAndCountsDown()
    {
        Start();
        Within(100, () => Lives == 0);
        Wait(3);
        ContinueAfterAd(() => Assert.Equal(3, Lives));
    }

    [Fact]
    public void HoldChargesTheMeter_ReleaseDashesAndPunches()
    {
        Start();
        Assert.True(Within(20, () => Enemies.Any(x => Mathf.Abs(x.transform.position.x) < 700)));
        var e = Enemies.OrderBy(x => Mathf.Abs(x.transform.position.x)).First();
        int dir = Math.Sign(e.transform.position.x);
        Down(dir * 500, 0);
        Wait(0.5f);
        var meter = dir < 0 ? Player.rangeMeterLeft : Player.rangeMeterRight;
        Assert.True(meter.sizeDelta.x > 0);
        // While charging, Garnet faces the held side: her x scale is the negative of dir.
        Assert.Equal(-dir, Player.transform.localScale.x);
        Wait(0.7f);
        Up(dir * 500, 0);
        // The meter empties the moment the finger lifts.
        Assert.Equal(0, meter.sizeDelta.x);
        Wait(0.1f);
        Assert.Equal(dir, Math.Sign(Player.transform.position.x));
        Fight(() => e.IsDead(), 5);
        Wait(0.1f);
        Assert.Matches(@"^(OK|Fair|Nice hit!|Smash!|Great job!|Perfect!) \+\d+$", Text("ScoreText"));
        Assert.Equal("Score: " + Score.GetWaveScore(), Text("ScoreLabel"));
        Wait(2);
        // Two seconds after the dash she is back at the centre.
        Assert.Equal(0, Player.transform.position.x);
    }

    [Fact]
    public void ScoreDependsOnAccuracy()
    {
        Start();
        HoldWave();
        int[] offsets = { 0, 50, 75, 90 };
        string[] popups = { "Perfect! +200", "Smash! +100", "Nice hit! +50", "OK +20" };
        for (int i = 0; i < offsets.Length; i++)
        {
            var e = Place(Prefabs.slowPrefab1, -600);
            PunchAt(e);
            // Moving the enemy after the release fixes its distance from the punch by the offset,
            // whatever PunchAt's timing was. A smaller offset gives a better grade.
            e.transform.position = new Vector3(Punch.transform.position.x - offsets[i], -460, 0);
            Wait(1);
            Assert.True(e.IsDead());
            Assert.Contains(popups[i], Texts());
            Wait(1.5f);
        }
        // 200 + 100 + 50 + 20 = 370 from the four popups; the OK hit earns no tickets.
        Assert.Equal(370, Score.GetWaveScore());
        Assert.Equal(10 + 4 + 2 + 0, Score.GetWaveTickets());
    }

    // The first hit used the knockback up.
    [Fact]
    public void EachPunchKnocksAToughEnemyBack()
    {
        Start();
        HoldWave();
        var e = Place(Prefabs.tougherPrefab, -400);
        for (int i = 0; i < 2; i++)
        {
            // Each knockback is measured from the enemy's position just before that punch.
            float x = e.transform.position.x;
            PunchAt(e);
            Wait(2);
            Assert.Equal(175, Mathf.Abs(e.transform.position.x - x), 0);
        }
    }

    [Fact]
    public void TwoKillsInOnePunch_SlowMotionCombo()
    {
        Start();
        HoldWave();
        var a = Place(Prefabs.slowPrefab1, -500);
        // Placed 60 further out on the same side, so one punch meets both enemies.
        var b = Place(Prefabs.slowPrefab2, -560);
        PunchAt(a);
        Wait(0.4f);
        Assert.True(a.IsDead() && b.IsDead());
        // During the combo, time slows and the camera zooms in; both return to normal two seconds
        // later.
        Assert.True(GM.instance.timeScale < 1);
        Assert.True(Camera.main.orthographicSize < 768);
        Wait(0.5f);
        Assert.Matches(@"^(Double Whammy!|Nailed 'em!|Crushin' it!) \+\d+$", Text("ComboText"));
        Wait(2);
        Assert.Equal(1, GM.instance.timeScale);
        Assert.Equal(768, Camera.main.orthographicSize);
    }

    [Fact]
    public void EnemiesFromBothSides_OneReachingGarnetCostsAHeartAndDies()
    {
        Start();
        // Enemies on the left have x scale 1 and those on the right -1, so each faces the centre.
        Assert.Contains(Enemies, e => e.transform.position.x < -500 && e.transform.localScale.x == 1);
        Assert.Contains(Enemies, e => e.transform.position.x > 500 && e.transform.localScale.x == -1);
        Within(30, () => Lives < 3);
        Assert.Equal(2, Lives);
        Assert.Single(Enemies);
        // The lost heart's image turns dark grey.
        Assert.Equal(new Color(0.2f, 0.2f, 0.2f), Find("Heart2").GetComponent<Image>().color);
        Wait(1);
        // Unlike Enemies, this counts dead objects too, so the enemy that hit Garnet must be
        // removed from the scene within a second.
        Assert.Single(Object.FindObjectsOfType<Enemy>());
    }

    [Fact]
    public void EnemyBeingPunched_DoesNotHurtGarnetMidDash()
    {
        Start();
        HoldWave();
        var e = Place(Prefabs.slowPrefab1, -650);
        int dir = -1;
        Down(dir * 500, 0);
        // Charges until the meter's reach is at least 800, well past the enemy at -650.
        Assert.True(Within(5, () => Player.rangeMeterLeft.sizeDelta.x + 50 >= 800));
        Up(dir * 500, 0);
        e.transform.position = new Vector3(Punch.transform.position.x + 150, -460, 0);  // Garnet's dash stops on it
        Wait(1);
        Assert.True(e.IsDead());
        Assert.Equal(3, Lives);
    }

    [Fact]
    public void Waves_PatternsThenGrowingRandom_BannerTallyNextCountdown()
    {
        Start();
        Assert.Equal("Wave 1", Text("WaveText"));
        Fight(Cleared);
        Assert.Equal("Wave clear!", Text("WaveClearTitle"));
        int waveTickets = Score.GetWaveTickets();
        Wait(2.8f);
        Assert.Equal("Score: " + Score.GetWaveScore(), Text("WaveScore"));
        Assert.Equal("x " + waveTickets, Text("WaveTickets"));
        Wait(0.4f);
        Assert.Equal(waveTickets, Score.GetTickets());   // banked for the run; paid out at game over
        Assert.False(Active("WaveClearPanel"));
        Assert.Equal("Ready?", Text("CountdownText"));
        Wait(2);
        Assert.Equal("Wave 2", Text("WaveText"));
        // Wave 2 brings three enemies, one more than wave 1.
        Assert.Equal(3, Enemies.Length);
        Fight(Cleared);
        Assert.True(Within(10, () => Enemies.Length > 0));
        // wave 3 is random, all off-screen: a straggler is brought to the edge
        int wave3 = Enemies.Length;
        Assert.True(wave3 > 3);
        Assert.Contains(Enemies, e => e.name != "EnemySlow" && e.name != "EnemySlow2");
        // Right after it spawns, no enemy of wave 3 is inside 1324 of the centre.
        Assert.DoesNotContain(Enemies, e => Mathf.Abs(e.transform.position.x) < 1324);
        EngineHost.Step();
        Assert.Contains(Enemies, e => Mathf.Abs(Mathf.Abs(e.transform.position.x) - 1274) < 10);
        Wait(0.8f);
        Assert.Equal("Wave 3", Text("WaveText"));
        Fight(Cleared, 120);
        Assert.True(Within(10, () => Enemies.Length > 0));
        // Wave 4 must have more enemies than wave 3; the message shows both counts if it fails.
        Assert.True(Enemies.Length > wave3, wave3 + " then " + Enemies.Length);
        // Across the whole run, pattern 2 is never logged as spawning.
        Assert.DoesNotContain("Spawning pattern 2", Log.ToString());
        Assert.DoesNotContain("Exception", Log.ToString());
    }
}
