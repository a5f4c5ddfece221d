/*
 * Plays SkySwimmer by taps alone: a tap reverses the swimmer's vertical direction, so the steering
 * helpers tap only when she heads away from a target height and otherwise step the engine one
 * frame. Steer, Swim and Catch build on each other. Catch picks the nearest enabled entity coming
 * from the right, Swim steers toward a height frame by frame until a condition holds, and Steer
 * dodges enemies close ahead except the one held in the shared chasing field. The tests then check
 * lives, score, tickets, spawn patterns, power-ups and costumes against what that steering
 * produced.
 */
using System;
using System.Linq;
using GAF.Core;
using SkySwimmer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GM = SkySwimmer.GameManager;
using Object = UnityEngine.Object;

// SkySwimmer, played by taps from its scene (seeded by Play, so each run repeats).
public class SkySwimmerTests : Play
{
    /// <summary>
    /// These properties read the manager's current player on each access, so they keep working
    /// after a restart or a continue.
    /// </summary>
    static SkySwimmer.PlayerInput P => GM.instance.player;
    static float Py => P.transform.position.y;
    static int Lives => P.GetComponent<PlayerHealth>().GetHealth();
    static SkySwimmer.PlayerScore Score => P.GetComponent<SkySwimmer.PlayerScore>();
    /// <summary>
    /// Returns the name of the sequence playing on an entity; a _death suffix shows that it was
    /// hit.
    /// </summary>
    static string Seq(Component c) => c.GetComponentInChildren<GAFBakedMovieClip>().currentSequence.name;

    // Opens the game (its tutorial seen unless `tutorial`) and taps through the countdown.
    void Begin(bool tutorial = false) => StartGame("SkySwimmer", 2.5f, tutorial);

    // One frame of a player steering for height y (away from enemies close ahead but the one `chasing`): a tap
    // when Lapis swims the wrong way.
    Entity chasing;
    void Steer(float y)
    {
        // An enemy counts as close when it is within 275 of x = -525 and within 250 of Lapis's
        // height; the enemy being chased is never dodged.
        var d = All<Enemy>().FirstOrDefault(e => e != chasing && Mathf.Abs(e.transform.position.x + 525) < 275 && Mathf.Abs(e.transform.position.y - Py) < 250);
        // The target moves 400 to the far side of the enemy. Example: Lapis at y 100 and a bird at
        // y 200 gives 200 - 400 = -200, because she is below it; the result is clamped to ±900.
        if (d != null) y = Mathf.Clamp(d.transform.position.y + (Py > d.transform.position.y ? 400 : -400), -900, 900);
        // The 30 unit dead band keeps her from tapping back and forth around the target. She taps
        // only when her direction's sign differs from the sign of the needed move.
        if (Mathf.Abs(y - Py) > 30 && Mathf.Sign(y - Py) != P.GetDirection()) Tap(0, 0); else EngineHost.Step();
    }

    // Steers for the height `target` gives (null: the middle) until `done`.
    void Swim(Func<float?> target, Func<bool> done, float seconds = 90)
    {
        // The limit is counted on Time.time, so seconds are game seconds; the assert fails with
        // Show() if time runs out before done holds.
        for (float end = Time.time + seconds; Time.time < end && !done();) Steer(target() ?? 0);
        Assert.True(done(), Show());
    }

    // The first entity of type T coming from the right that `ok` accepts, or null.
    static T Coming<T>(Func<T, bool> ok = null) where T : Entity
        => All<T>().Where(e => e.transform.position.x > -700 && e.GetComponent<Collider2D>() is Collider2D c && c.enabled && (ok == null || ok(e))).OrderBy(e => e.transform.position.x).FirstOrDefault();

    // Swims into the next T that comes (until it is picked up, or level with Lapis); returns it.
    T Catch<T>(Func<T, bool> ok = null) where T : Entity
    {
        T e = null;
        Func<bool> live = () => e.gameObject.activeSelf && e.GetComponent<Collider2D>().enabled;
        // The current target is kept while it is enabled and right of x -700; otherwise Coming
        // picks a new one. chasing is set to the same entity so that Steer does not dodge it.
        Swim(() => (chasing = e = e != null && live() && e.transform.position.x > -700 ? e : Coming(ok))?.transform.position.y,
            () => Lives == 0 || e != null && (!live() || Mathf.Abs(e.transform.position.x - P.transform.position.x) < 100));
        // Up to five more frames at the target's height let the contact happen once it is level.
        for (int i = 0; i < 5 && live(); i++) Steer(e.transform.position.y);
        // Clearing chasing makes Steer dodge this entity again in later swims.
        chasing = null;
        return e;
    }

    [Fact]
    public void Countdown_TapToStart_ReadyGo_ThenTheSkyScrollsFromTheRight()
    {
        // Lapis holds height 0 during the countdown. After it she is enabled and rising, and every
        // first entity starts right of x 800.
        TapReadyGo("SkySwimmer", () => Assert.Equal(0, Py));
        Wait(1.3f);
        Assert.False(Active("CountdownText"));
        Assert.True(P.enabled && Py > 0);
        var first = All<Entity>().Where(e => !(e is MapBoundsEntity)).ToList();
        Assert.NotEmpty(first);
        Assert.All(first, e => Assert.True(e.transform.position.x > 800));
    }

    [Fact]
    public void Pause_ByEscapeAndFocusLoss_ResumeButton()
    {
        Begin();
        var e = All<Enemy>()[0].transform;
        // The snapshot is height, first enemy x, distance text and direction. The tap while paused
        // must not turn her, so after resuming she is higher, the enemy is further left, and she
        // still swims up (direction 1).
        PauseByEscapeAndFocusLoss(() => (Py, e.position.x, Text("DistanceText"), P.GetDirection()), paused: () => Tap(0, 0),   // no steering while paused
            resumed: (then, now) => Assert.True(now.Item1 > then.Item1 && now.Item2 < then.Item2 && now.Item4 == 1));
    }

    [Fact]
    public void Tutorial_OnFirstRun_NotAfter()
    {
        Begin(tutorial: true);
        Assert.Equal("Tap to swim up or down!", Text("TutorialTapText"));
        Tap(0, 0);   // Lapis turns, but the step waits 4 s
        Assert.Equal(-1, P.GetDirection());
        Wait(2);
        Tap(0, 0);
        Wait(0.5f);
        // The tap hint stays up after the second tap. No entity may exist until the dodge step,
        // the first pattern follows about 0.6 s later, and the collect step follows that.
        Assert.True(Active("TutorialTap"));
        Wait(1.5f);
        Assert.DoesNotContain(All<Entity>(), e => !(e is MapBoundsEntity));
        Tap(0, 0);
        Wait(0.6f);
        Assert.Equal("Dodge the birds, drones and boots!", Text("TutorialDodgeText"));
        Assert.DoesNotContain("Spawning pattern", Log.ToString());
        Wait(0.6f);
        Assert.Contains("Spawning pattern", Log.ToString());
        Wait(0.5f);
        Assert.True(Active("TutorialCollect"));
        Wait(6);
        Assert.False(Active("Tutorial"));
        // Once the tutorial has run, its flag is saved as 1, so the Restart below goes straight to
        // patterns with no tap hint.
        Assert.Equal(1, ProgressTracker.GetInt("SkySwimmer_tutorial"));

        Restart("SkySwimmer");
        Tap(0, 0);
        Wait(2.5f);
        Assert.False(Active("TutorialTap"));
        Assert.Contains("Spawning pattern", Log.ToString());
    }

    [Fact]
    public void TapTurnsLapis_BordersHurtAndBounce_CameraFollowsWithinTheMap()
    {
        Begin();
        float y = Py;
        Wait(0.5f);
        // 175 units in 0.5 s means 350 units a second in either direction. The precision of 0
        // compares to whole units.
        Assert.Equal(y + 175, Py, 0);
        Tap(0, 0);
        y = Py;
        Wait(0.5f);
        Assert.Equal(y - 175, Py, 0);
        Assert.InRange(Camera.main.transform.position.y - Py, -50, 50);
        Tap(0, 0);
        // A target of 2000 lies beyond the map, so she swims up until the top border costs a heart
        // and turns her down.
        Swim(() => 2000, () => Lives < 3);   // swims into the top border
        Assert.Equal(2, Lives);
        Assert.Equal(-1, P.GetDirection());
        Assert.True(Py > 900);
        Assert.InRange(Camera.main.transform.position.y, 380, 390);   // 1152 - 768: the map's top edge on screen (and the shake)
        Wait(3);
        Assert.True(Py < 0);
        // A lost heart's image is greyed to 0.2.
        Assert.Equal(new Color(0.2f, 0.2f, 0.2f), Find("Heart2").GetComponent<Image>().color);
    }

    [Fact]
    public void Enemies_ComeInPatterns_AHitCostsAHeart_PassingCloseScoresCloseCall()
    {
        Begin();
        var bird = Catch<Enemy>();
        Wait(0.1f);
        Assert.Equal(2, Lives);
        Assert.EndsWith("_death", Seq(bird));
        Wait(0.6f);
        Assert.True(!bird.gameObject.activeSelf || bird.transform.position.x > 1000);   // back in the pool (or out again)

        Enemy next = null;   // passes the next one 250 above it
        // next is fixed on the first enemy right of x 300. She steers 250 above it until it passes
        // x -800: close enough for a close call, but no hit.
        Swim(() => (next = next ?? Coming<Enemy>(e => e.transform.position.x > 300)) == null ? 0 : next.transform.position.y + 250,
            () => next != null && next.transform.position.x < -800);
        Assert.Equal(2, Lives);
        Assert.Equal(1, Score.GetCloseCalls());
        Assert.Contains("Close call +50", Texts());
        // The score must exceed 10 a second of distance counted from 3.5 s, plus the 50 close-call
        // bonus.
        Assert.True(Score.GetScore() > 50 + 10 * (Time.time - 3.5f));

        var kinds = new System.Collections.Generic.HashSet<string>();
        // She swims in the middle for up to 60 s, collecting enemy type names until four kinds are
        // seen or the hearts run out; the sorted set must then be exactly these four.
        Swim(() => null, () => { foreach (var e in All<Enemy>()) kinds.Add(e.GetType().Name); return kinds.Count == 4 || Lives == 0; }, 60);
        Assert.Equal(new[] { "BalloonKnife", "Bird", "HoveringDrone", "ThrownBoot" }, kinds.OrderBy(k => k));
    }

    [Fact]
    public void Distance_TicketsFlyToTheCounter_HeartsRestore_SkyMoves()
    {
        Begin();
        Wait(0.1f);
        int d0 = Score.GetScore();
        var bg = Find("SkyBackground").GetComponent<MeshRenderer>().sharedMaterial;
        float offset = bg.mainTextureOffset.x;
        Wait(2);
        // At 10 a second, 2 s give 20; the range of 19 to 21 allows one frame either way. The
        // sky's texture offset moves 0.1 in the same time.
        Assert.InRange(Score.GetScore() - d0, 19, 21);
        Assert.Equal("Distance: " + Mathf.RoundToInt(Score.GetScore()), Text("DistanceText"));
        Assert.Equal(offset + 0.1f, bg.mainTextureOffset.x, 2);

        var ticket = Catch<CollectibleTicket>();
        float x = ticket.transform.position.x;
        Assert.Equal("x 0", Text("TicketCount"));
        Wait(0.4f);
        Assert.Equal("x 0", Text("TicketCount"));
        // The counter stays at x 0 while the ticket flies more than 300 to the right; only when it
        // arrives does the count read x 10, and the ticket goes inactive.
        Assert.True(ticket.transform.position.x > x + 300);   // on its way to the counter
        Wait(0.5f);
        Assert.Equal("x 10", Text("TicketCount"));
        Assert.True(Find("TicketContainer").transform.localScale.x > 1 && !ticket.gameObject.activeSelf);   // the pop; back in the pool

        Catch<Enemy>();
        Assert.Equal(2, Lives);
        // Lives go from 3 to 2 on the enemy and back to 3 on the heart.
        Catch<Heart>();
        Assert.Equal(3, Lives);

        Swim(() => null, () => All<Cloud>().Any() && All<Leaf>().Any());
        var cloud = All<Cloud>()[0].transform; var leaf = All<Leaf>()[0].transform;
        Vector3 c = cloud.position, l = leaf.position;
        Wait(1);
        // Clouds drift left, and leaves drift both left and down.
        Assert.True(cloud.position.x < c.x && leaf.position.x < l.x && leaf.position.y < l.y);
    }

    [Fact]
    public void Trophies123_ExtraHeart_MalachiteClearsTheSky_HydrokinesisWaveKills()
    {
        UnlockAllTrophies();
        Begin();
        // With all trophies unlocked the run starts with four hearts, and the fourth image is
        // enabled.
        Assert.True(Lives == 4 && Find("Heart3").GetComponent<Image>().enabled);

        Catch<HydrokenesisPowerUp>();
        var wave = All<HydrokinesisWave>().Single();
        // The wave appears 250 to 350 ahead of Lapis.
        Assert.InRange(wave.transform.position.x - P.transform.position.x, 250, 350);
        float t = Time.time;
        var touched = new System.Collections.Generic.HashSet<Enemy>();
        var near = new Enemy[0];
        Swim(() => null, () =>
        {
            // Boots are left out. A non-boot enemy near the wave in two frames running must be
            // playing its death sequence, so the wave kills whatever it overlaps.
            var now = All<Enemy>().Where(e => !(e is ThrownBoot) && Mathf.Abs(e.transform.position.x - wave.transform.position.x) < 300
                && Mathf.Abs(e.transform.position.y - wave.transform.position.y) < 750).ToArray();
            foreach (var e in now.Intersect(near)) { Assert.EndsWith("_death", Seq(e)); touched.Add(e); }
            near = now;
            return !wave.gameObject.activeSelf;
        }, 10);
        // The wave stays active for 5 to 7 s.
        Assert.InRange(Time.time - t, 5f, 7f);
        Assert.NotEmpty(touched);

        Catch<MalachitePowerUp>();
        // Every enemy left of x 1100 at pickup must be gone, or recycled right of 1100, within 0.6
        // s. The camera leaves x 0 on the very next step.
        var enemies = All<Enemy>().Where(e => e.transform.position.x < 1100).ToList();
        Assert.NotEmpty(enemies);
        EngineHost.Step();
        Assert.NotEqual(0, Camera.main.transform.position.x);   // the shake
        Wait(0.6f);
        Assert.All(enemies, e => Assert.True(!e.gameObject.activeSelf || e.transform.position.x > 1100));
    }

    [Theory]
    [InlineData(3, "sky_baseball")]
    [InlineData(4, "sky_waterdup")]
    public void CostumeTrophies_DressLapis(int trophy, string costume)
    {
        // Buys and equips only the given trophy; its costume then replaces the default look, idle
        // sequence included.
        BuyTrophies("SkySwimmer", new[] { trophy }, trophy);
        Begin();
        Assert.True(Active(costume) && !Active("sky_lapis"));
        Assert.Equal(costume + "_idle", P.GetComponent<AnimationLayer>().GetCurrentSequenceName());
    }

    // Catches a ticket, then swims into enemies until the hearts are gone.
    void LoseWithATicket()
    {
        Begin();
        // The ticket caught before the hearts run out guarantees at least 10 tickets for the
        // tally.
        Catch<CollectibleTicket>();
        Wait(1);
        while (Lives > 0) Catch<Enemy>();
    }

    [Fact]
    public void Losing_PausesAndShowsTheRunsScoreAndTickets()
    {
        LoseWithATicket();
        Wait(1);
        int score = Score.GetScore(), tickets = Score.GetTickets();
        // Losing pauses the game, and the Game Over label shows before the tally; the banked
        // tickets then equal the run's.
        Assert.True(tickets >= 10 && GM.instance.IsPaused());
        Assert.Equal("Game Over", Text("GameOverLabel"));
        Wait(2);
        Tally("SkySwimmer", score, tickets);
        Assert.Equal(tickets, Tickets);
    }

    [Fact]
    public void ContinueAfterAd_RefillsHeartsAndCountsDown()
    {
        LoseWithATicket();
        Wait(3);
        // Continuing refills three hearts. Lapis moving within 0.5 s shows that the countdown
        // ended and play resumed.
        ContinueAfterAd(() => Assert.Equal(3, Lives));
        float y = Py;
        Wait(0.5f);
        Assert.NotEqual(y, Py);
    }

    // Rules: no power-ups without their trophies; the boots (15 s) and mixed (30 s) patterns wait their delay;
    // the easy (delay 0) patterns go after 60 s.
    [Fact]
    public void PatternsAndPowerUps_FollowTheirDelaysAndTrophies()
    {
        Begin();
        bool powerUps = false;
        float boots = 0, mixed = 0;
        var spawner = All<Spawner>()[0];
        Swim(() => null, () =>
        {
            powerUps |= All<MalachitePowerUp>().Any() || All<HydrokenesisPowerUp>().Any();
            // Each pattern's time is read from the spawner's own clock at the first log line
            // naming it, so the pause before play does not count.
            if (boots == 0 && Log.ToString().Contains("(boots)")) boots = spawner.timeSinceGameStart;
            if (mixed == 0 && Log.ToString().Contains("(mixed)")) mixed = spawner.timeSinceGameStart;
            return Time.time > 80;
        });
        Assert.False(powerUps);
        Assert.InRange(boots, 15, 60);
        Assert.InRange(mixed, 30, 60);
        var lines = Log.ToString().Split('\n').Where(l => l.Contains("Spawning pattern")).ToList();
        // From the first boots pattern to the 80 s mark, no spawn line may name birds, drones or
        // tickets.
        Assert.DoesNotContain(lines.Skip(lines.FindIndex(l => l.Contains("pattern 0 (boots)"))), l => l.Contains("birds") || l.Contains("drones") || l.Contains("tickets"));
    }
}
