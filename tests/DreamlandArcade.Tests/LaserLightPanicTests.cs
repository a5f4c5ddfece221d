using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GAF.Core;
using LaserLightPanic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GM = LaserLightPanic.GameManager;
using Object = UnityEngine.Object;
using Bullet = LaserLightPanic.Bullet;

public class LaserLightPanicTests : Play
{
    static GameObject Cannon => GM.instance.player;
    static float CannonX => Cannon.transform.position.x;
    static int Hearts => Cannon.GetComponent<PlayerHealth>().GetHealth();
    static int Score => Cannon.GetComponent<LaserLightPanic.PlayerScore>().GetScore();
    static int RunTickets => Cannon.GetComponent<LaserLightPanic.PlayerScore>().GetTickets();
    static float Interval => Cannon.GetComponent<LaserLightPanic.PlayerInput>().weapon.shootInterval;
    static Bullet[] Shots(string name) => All<Bullet>().Where(b => b.name == name).ToArray();
    static bool Dropped => All<Entity>().Any(e => e is QuartizineTrio || e is HereticAnguish || e is LaserLightCannonPowerup);
    static string CannonClip => Cannon.transform.Find("CannonClip").GetComponent<GAFBakedMovieClip>().currentSequence.name;
    /// <summary>
    /// Gives the x of the lowest component, or null when there is none. Steer then leaves the
    /// finger where it is.
    /// </summary>
    static float? Lowest(IEnumerable<Component> cs) => cs.OrderBy(c => c.transform.position.y).Select(c => (float?)c.transform.position.x).FirstOrDefault();
    static float? LowestEnemy() => Lowest(All<EnemyEntity>());
    /// <summary>
    /// Enemy shots at y -480 or lower are left out, so only shots above that line are aimed at.
    /// </summary>
    static float? NextEnemyShot() => Lowest(Shots("EnemyBullet").Where(b => b.transform.position.y > -480));

    // Opens the game (at wave index `wave`, by the Spawner's forcePattern) and taps through "Ready? GO!".
    void Begin(int wave = 0, bool invulnerable = false)
    {
        // forcePattern is set in setup, before the first wave spawns. Index 0 leaves the default
        // start, and index 7 shows "Wave 8".
        StartGame("LaserLightPanic", 2.2f, setup: () => { if (wave > 0) LaserLightPanic.Spawner.instance.forcePattern = new List<int> { wave }; });
        // Without this, long steers could lose every heart and end the run before the checks.
        if (invulnerable) Cannon.GetComponent<PlayerHealth>().SetInvulnerability(1000);
    }

    // Holds a finger for up to `seconds`, sliding it so the cannon goes under the x that `aim` gives.
    float fx;
    void Steer(float seconds, Func<float?> aim, Func<bool> until)
    {
        Down(fx, 0);
        // The loop runs 30 times per second of `seconds`, because each Move takes one frame (300
        // units in 30 moves is one second). It stops early once `until` holds.
        for (int n = (int)(seconds * 30); n > 0 && !until(); n--)
        {
            float? x = aim();
            // Each frame the finger moves 30% of the gap to the target, capped at 40 units. A
            // 200-unit gap gives a 40-unit step, and at 30 frames a second the cap is 1200/s,
            // below the 1500/s maxSpeed.
            if (x != null) fx += Mathf.Clamp((x.Value - CannonX) * 0.3f, -40, 40);
            Move(fx, 0);
        }
        // The finger is always lifted at the end, and a release charges the super shot. Every
        // Steer therefore ends with one.
        Up(fx, 0);
    }

    // A power-up falls from above the cannon, as an enemy's death drops it (EnemyEntity.PowerupDrop).
    static void Drop(string name) => ObjectPool.SpawnGameObject(GM.instance.powerups.First(p => p.name == name), new Vector3(CannonX, -200));

    static float NormalWeaponSince(float start)
    {
        // 0.25 is the normal weapon's shootInterval. The wait for it is bounded at 12 s.
        Assert.True(Within(12, () => Interval == 0.25f));
        return Time.time - start;
    }

    [Fact]
    public void TapToStart_ReadyGo_WaveOne_NoTutorialOnAnyRun()
    {
        for (int run = 0; run < 2; run++)
        {
            // Two runs with a Restart in between, so the tutorial message must be logged once per
            // run, 2 times in all.
            TapReadyGo("LaserLightPanic", () => { Wait(1); Assert.Empty(All<EnemyEntity>()); });
            Wait(0.6f);
            Assert.Equal("Wave 1", Text("WaveText"));
            Assert.Equal(2, All<SingleMoveEnemy>().Length);
            Restart(null);
        }
        Assert.Equal(2, Regex.Matches(Log.ToString(), "No tutorial object assigned").Count);
    }

    [Fact]
    public void Pause_ByEscapeOrFocusLoss_ResumeGoesOn()
    {
        Begin();
        Wait(1);  // (a pause while "GO!" still fades is undone as it ends)
        var single = All<SingleMoveEnemy>()[0].transform;
        PauseByEscapeAndFocusLoss(() => single.position);
    }

    [Fact]
    public void Drag_MovesByDragSpeed_AutoFires_ReleaseFiresSuperShot()
    {
        Begin();
        Assert.NotEmpty(Shots("PlayerBullet"));  // no touch needed to fire
        Down(0, 0);
        for (int i = 1; i <= 30; i++) Move(i * 10, 0);  // 300 units in a second
        Assert.InRange(CannonX, 240, 310);
        float x = CannonX;
        for (int i = 1; i <= 10; i++) Move(300 - i * 60, 0);  // a flick of 600 in a third of a second ...
        // A flick of 600 units in a third of a second would be 1800/s. Capped at 1500/s, the
        // cannon covers at most 500 units in that time, so the range stops at 501 and not 600.
        Assert.InRange(x - CannonX, 300, 501);  // ... goes at most maxSpeed (1500/s)
        Up(-300, 0);
        var charger = Cannon.transform.Find("SuperShotCharger").gameObject;
        Assert.True(charger.activeSelf);  // releasing charges the super shot
        Wait(0.5f);
        Assert.InRange(Assert.Single(Shots("SuperBullet")).transform.position.y, -375, 400);
        Assert.False(charger.activeSelf);
        Drag(0, 0, -1500, 0, 0.5f);  // the cannon stops at the map's edge
        Wait(1);
        Assert.InRange(CannonX, -1024, -900);
    }

    [Fact]
    public void Enemies_FlyToFormation_MoveTheirWay_Shoot_KillScoresAndExplodes()
    {
        Begin();  // wave 1: two singles, then two steppers
        Wait(1.5f);
        var single = All<SingleMoveEnemy>().OrderBy(e => e.transform.position.x).First().transform;
        var xs = new List<float>();
        // The sway is sideways only: y holds at 300 to one decimal the whole time.
        for (int i = 0; i < 40; i++) { Wait(0.1f); xs.Add(single.position.x); Assert.Equal(300, single.position.y, 1); }
        Assert.InRange(xs.Min(), -310, -280);  // sways about its formation point (-200, 300)
        Assert.InRange(xs.Max(), -120, -90);
        var stepper = All<StepperEnemy>().First().transform;
        var y = stepper.position.y;
        Assert.True(Within(6, () => Shots("EnemyBullet").Length > 0));
        Wait(6);
        Assert.True(stepper.position.y < y - 50);  // steps sideways, then down
        Assert.Equal(0, Score);
        Steer(5, LowestEnemy, () => Score > 0);
        Assert.Equal(1, Score);
        Assert.NotEmpty(All<Explosion>());

        Begin(2);  // wave 3: rushers, then a tanky
        var rusher = All<RusherEnemy>().OrderBy(e => e.transform.position.x).First().transform;
        Assert.Equal(-1124, rusher.position.x, 0);  // enters from the side ...
        Assert.True(Within(3, () => rusher.position.y < -700));  // ... by the bottom ...
        Assert.True(Within(3, () => All<TankyEnemy>().Length > 0));
        var tanky = All<TankyEnemy>().Single().GetComponent<SpriteRenderer>();
        var seen = new List<string>();
        // Steps frame by frame until the tanky is gone. Distinct keeps the order in which each
        // sprite first showed.
        while (tanky.gameObject.activeSelf) { seen.Add(tanky.sprite.name); EngineHost.Step(); }
        Assert.Equal(new[] { "tanky_health3", "tanky_health2", "tanky_health1", "tanky_health0" }, seen.Distinct());  // 4 hits
        Assert.Equal(1, Score);
        Assert.True(Within(4, () => (Vector2)rusher.position == new Vector2(-400, 450)));  // ... to its formation point
    }

    [Fact]
    public void ClearedWave_TallyWithTickets_Countdown_NextWave_WavesGrow()
    {
        Begin(7, true);  // wave 8 of 9 (patterns 7+8 of 10)
        Assert.Equal("Wave 8", Text("WaveText"));
        Steer(60, LowestEnemy, () => Shows("Wave clear!"));
        int score = Score;
        Assert.InRange(score, 4, 6);  // of 3 steppers, 2 rushers, 1 tanky (a rusher may crash)
        Wait(2.5f);
        Assert.Equal("Score: " + score, Text("WaveScore"));
        Assert.Equal("x " + score, Text("WaveTickets"));
        Wait(1.2f);
        Assert.Equal("Ready?", Text("CountdownText"));
        Assert.True(Within(3, () => Text("WaveText") == "Wave 9"));
        Steer(60, LowestEnemy, () => Shows("Wave clear!"));  // wave 9: the whole score is added again
        Wait(3);
        Assert.Equal("x " + (score + Score), Text("WaveTickets"));
        // After the last wave the spawner goes back to pattern 0 with three patterns per wave.
        Assert.EndsWith("Going to 0 with 3 waves together.\n", Log.ToString().Replace("\r", ""));
        // Seven "Spawning pattern" lines in the log; the last three are the new wave's patterns 0,
        // 1 and 2.
        Steer(20, LowestEnemy, () => Regex.Matches(Log.ToString(), "Spawning pattern").Count == 7);
        Assert.EndsWith("0 (singles)\n[Pattern Spawner] Spawning pattern 1 (steppers)\n[Pattern Spawner] Spawning pattern 2 (rushers)\n",
            Log.ToString().Replace("\r", ""));  // the next wave: three patterns
    }

    [Fact]
    public void PowerUps_DropFromWaveFour_EachWorksAndLastsItsTime()
    {
        Begin(0, true);
        UnityEngine.Random.InitState(6);  // a run whose first 1-in-6 roll drops one
        Assert.Equal(new[] { "QuartizineTrio", "HereticAnguish", "LaserLightCannonPowerup" }, GM.instance.powerups.Select(p => p.name));
        int wave = -1;
        Steer(120, LowestEnemy, () => { if (Dropped) wave = LaserLightPanic.Spawner.instance.currentWave; return wave >= 0; });
        // currentWave counts from 0, so 3 is "Wave 4".
        Assert.InRange(wave, 3, 9);  // not in waves 1-3

        Begin();  // wave 1, the cannon at the far left where no enemy is
        Drag(0, 0, -1200, 0, 1);
        Wait(1);
        Drop("QuartizineTrio");
        Assert.True(Within(2, () => Shots("TrioBullet").Length >= 3));
        Assert.Equal(new[] { -0.3f, 0f, 0.3f }, Shots("TrioBullet").Take(3).Select(b => b.direction.x).OrderBy(d => d));
        Assert.InRange(NormalWeaponSince(Time.time), 7.8f, 8.2f);

        Drop("HereticAnguish");
        Assert.True(Within(2, () => Shots("HereticBullet").Length > 0));
        float start = Time.time;
        Assert.True(Within(3, () => Shots("HereticBullet").Select(b => Math.Sign(b.direction.x)).Distinct().Count() == 2));  // random angles
        var dirs = new Dictionary<Bullet, float>();  // ... bouncing off the walls
        Assert.True(Within(3, () => Shots("HereticBullet").Any(b =>
        {
            // A bullet counts as bounced when the sign of its x direction changed since the last
            // frame while it is within 74 units of a side (|x| > 950). The dictionary keeps each
            // bullet's last sign.
            bool flipped = dirs.TryGetValue(b, out float d) && d != Math.Sign(b.direction.x) && Math.Abs(b.transform.position.x) > 950;
            dirs[b] = Math.Sign(b.direction.x);
            return flipped;
        })));
        Assert.InRange(NormalWeaponSince(start), 7.8f, 8.2f);

        Drop("LaserLightCannonPowerup");
        Assert.True(Within(2, () => Shots("LaserLightCannon").Length > 0));
        start = Time.time;
        var beam = Shots("LaserLightCannon")[0].transform;
        Assert.True(Find("LaserAccessory").activeSelf);
        Wait(1);
        Assert.True(beam.position.y > -300);  // sweeps up
        Wait(3.5f);
        Assert.False(beam.gameObject.activeSelf);  // gone after its time
        Assert.Null(Find("LaserAccessory"));
        Assert.True(Within(1, () => Shots("LaserLightCannon").Length > 0));  // fires again until the weapon's 10 s are over
        Assert.InRange(NormalWeaponSince(start), 9.8f, 10.2f);
    }

    [Fact]
    public void HeartLostPerShotOrContact_ExtraLifeRefills()
    {
        Begin();
        Steer(20, NextEnemyShot, () => Hearts < 3);  // under an enemy's shot
        Assert.Equal(2, Hearts);
        Assert.Equal("laser_player_default_damage", CannonClip);
        Assert.Contains("Handheld.Vibrate", Log.ToString());  // the screen shakes
        Steer(40, NextEnemyShot, () => Hearts != 2);
        Assert.Equal("x 1", Text("LivesLeftText"));
        Steer(40, NextEnemyShot, () => Hearts != 1);
        // Losing the last heart spends the extra life: hearts go back to 3, and livesLeft goes
        // from 1 to 0.
        Assert.Equal(3, Hearts);  // the extra life refilled them
        Assert.Equal("x 0", Text("LivesLeftText"));

        Begin(2);  // rushers come in by the bottom corners
        Drag(0, 0, 1500, 0, 0.5f);
        Assert.True(Within(5, () => Hearts < 3));  // one flies into the cannon ...
        Assert.Equal(2, Hearts);
        Assert.Single(All<RusherEnemy>());  // ... and explodes
        Assert.Equal(0, Score);
    }

    [Fact]
    public void Losing_GameOver_ContinueAfterAd_ThenTally()
    {
        Begin();
        GM.instance.livesLeft = 0;  // no extra life
        Steer(120, NextEnemyShot, () => Shows("Game Over"));
        Assert.True(GM.instance.IsPaused());
        Assert.Null(Find("Player"));  // exploded
        int paid = Tickets;  // the run's tickets so far
        Assert.Equal(RunTickets, paid);
        Assert.True(Within(3, () => Shows("Watch an ad to continue?")));
        ContinueAfterAd(() => Assert.Equal(3, Hearts));

        Steer(120, NextEnemyShot, () => Shows("Game Over"));
        Assert.True(Within(3, () => Shows("Watch an ad to continue?")));
        Tally("LaserLightPanic", Score, RunTickets);
        // The bank equals the whole run's tickets, so the tickets paid at the first game over are
        // not counted twice.
        Assert.Equal(RunTickets, Tickets);  // paid once
        Assert.True(Tickets > paid);  // tickets won after the continue ...
        Assert.Equal("" + Tickets, Text("LaserLightPanicTickets"));  // ... and the cabinet shows the bank, not the first game over's
    }

    // Trophies 0-3 bought in the cabinet (4 equipped), then 4 unequipped and 5 bought and equipped.
    [Fact]
    public void Trophies_BoughtInTheCabinet_DoWhatTheirTextsSay()
    {
        BuyTrophies("LaserLightPanic", new[] { 0, 1, 2, 3 }, 3);
        Begin();
        Assert.Equal(4, Hearts);  // 1: one extra heart
        Assert.True(Find("ExtraHeart").activeSelf);
        Assert.Equal("laser_player_stevonnie_idle", CannonClip);  // 4: the Stevonnie cannon
        Assert.Equal(5, GM.instance.powerups.Count);  // 2, 3: their power-ups drop too

        Drop("AxesPowerUp");  // 2: axes thrown up-left and up-right in turn
        Assert.True(Within(3, () => Shots("Axe").Length >= 2));
        Assert.Equal(new[] { -0.6f, 0.6f }, Shots("Axe").Take(2).Select(b => b.direction.x).OrderBy(x => x));
        Wait(8);
        Assert.Null(Find("AxeThrower"));

        Drop("FloorPlatingPowerUp");  // 3: floor plates block enemy shots for a while
        Assert.True(Within(3, () => Find("FloorPlating") != null));
        int hearts = Hearts;
        Assert.True(Within(10, () => All<FloorPlate>().Length < 8));  // a shot blocked, a plate gone
        Assert.Equal(hearts, Hearts);
        Wait(10);
        Assert.Null(Find("FloorPlating"));

        OpenCabinet("LaserLightPanic");
        Shop("LaserLightPanic", new[] { 3, 4 }, 3, 4);  // 5: the Armor of the Fallen
        Begin();
        Assert.Equal("laser_player_armor_idle", CannonClip);
    }

    [Fact]
    public void Rules_SuperShotHitsTankyTwice_MissingRusherReenters_WaveEndEndsPowerUp()
    {
        Begin(9);  // tankies fly to (±400, 450)
        var tanky = All<TankyEnemy>().OrderBy(t => t.transform.position.x).Last();
        Wait(1);
        Drag(0, 0, 400, 0, 0.5f);  // under one, and let go
        var lives = new List<int>();
        // The digit at the end of the sprite name is the lives left, e.g. "tanky_health3" gives 3.
        Assert.True(Within(3, () => { lives.Add(tanky.GetComponent<SpriteRenderer>().sprite.name.Last() - '0'); return !tanky.gameObject.activeSelf; }));
        lives = lives.Distinct().ToList();
        // Differences between successive distinct lives. A 2, as in 3 to 1, means one hit took two
        // lives.
        Assert.Contains(2, lives.Zip(lives.Skip(1), (a, b) => a - b));  // the super shot: 2 lives at once

        Begin(2);  // rushers sleep at (±400, 450), then dive at the cannon
        Assert.True(Within(6, () => All<RusherEnemy>().All(r => r.transform.position.y == 450)));
        Assert.True(Within(20, () => All<RusherEnemy>().Any(r => r.transform.position.y < 440)));
        var rusher = All<RusherEnemy>().First(r => r.transform.position.y < 440).transform;
        // Drags 800 units to the side away from the diving rusher.
        Drag(0, 0, -Math.Sign(rusher.position.x) * 800, 0, 0.5f);  // out of its way
        Assert.True(Within(5, () => rusher.position.y > 800));  // it left by the bottom and comes back from the top
        Assert.True(Within(5, () => rusher.position.y == 450));
        Assert.Equal(3, Hearts);

        Begin(0, true);
        Drop("QuartizineTrio");
        // 0.2 is the trio weapon's interval.
        Assert.True(Within(2, () => Interval == 0.2f));
        float start = Time.time;
        Steer(30, LowestEnemy, () => Shows("Wave clear!"));
        Assert.True(Within(1, () => Interval == 0.25f));
        // The wave's end stopped the trio well before its 8 s.
        Assert.True(Time.time - start < 6);
    }

    // A tanky and a rusher sleep 10 ± 5 s at their formation points before they dive, each time the pool gives them out.
    [Fact]
    public void Rules_PooledTankyAndRusher_SleepTheirTimeOnEverySpawn()
    {
        Begin(5, true);  // a tanky to (-300, 450), a rusher to (300, 450)
        Drag(0, 0, -1500, 0, 0.5f);  // the cannon far left, out of their way
        var sleepers = new EnemyEntity[] { All<TankyEnemy>().Single(), All<RusherEnemy>().Single() };
        void SleepTheirTime()
        {
            var arrived = new Dictionary<EnemyEntity, float>();
            var slept = new Dictionary<EnemyEntity, float>();
            Assert.True(Within(25, () =>
            {
                foreach (var e in sleepers)
                    if (!arrived.ContainsKey(e)) { if ((Vector2)e.transform.position == (Vector2)e.endPosition) arrived[e] = Time.time; }
                    else if (!slept.ContainsKey(e) && e.transform.position.y < e.endPosition.y) slept[e] = Time.time - arrived[e];
                return slept.Count == 2;
            }));
            // 10 ± 5 s gives 5 to 15, plus 0.1 s of slack for frame steps.
            Assert.All(slept.Values, s => Assert.InRange(s, 5, 15.1f));
        }
        // The 40 resets are counted as 20 spawns and 20 deaths.
        foreach (var e in sleepers) for (int i = 0; i < 40; i++) e.ResetObject();  // as 20 spawns and deaths from the pool do
        SleepTheirTime();
        Assert.True(Within(10, () => sleepers.All(e => !e.gameObject.activeSelf)));  // they dived into the cannon or its shots
        LaserLightPanic.Spawner.instance.SpawnWave(5);  // the pool gives the same two out again
        Assert.All(sleepers, e => Assert.True(e.gameObject.activeSelf));
        SleepTheirTime();
    }
}
