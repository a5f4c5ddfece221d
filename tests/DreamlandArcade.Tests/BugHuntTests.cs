/*
 * Plays the BugHunt scene through simulated touches and checks its rules: bugs caught by closed
 * loops, airplane penalties, the 30-second clock, trophies, continue, pause and the tutorial. Loop
 * draws a circular stroke, and Lasso aims one at where a moving entity is heading. Gain measures a
 * clock change net of elapsed time, and WaitFor polls frame by frame for a matching entity.
 * InField and Alone pick targets that a loop can enclose without also touching an airplane. Tests
 * start the scene before reading the GameManager singleton or its entity list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BugHunt;
using GAF.Core;
using Object = UnityEngine.Object;
using Xunit;

// BugHunt, played by touches from its scene (seeded, so each run repeats).
public class BugHuntTests : Play
{
    static BugHunt.GameManager Gm => BugHunt.GameManager.instance;
    static float Left => Gm.GetTimeLeft();
    static Vector2 Pos(Component c) => c.transform.position;
    const float Frame = EngineHost.FrameTime;
    LineRenderer Line => Find("Player").GetComponent<LineRenderer>();
    string Onion => Find("bug_onion").GetComponent<GAFBakedMovieClip>().currentSequence.name;

    // forceBug: a scene value of the Spawner (-1: any kind)
    void Begin(bool tutorialSeen = true, int forceBug = -1)
        => StartGame("BugHunt", 2.5f, !tutorialSeen, () => Find("Spawner").GetComponent<Spawner>().forceBug = forceBug);

    // A loop of radius r round c in `steps` moves; a full turn ends on its start
    void Loop(Vector2 c, float r, float turns = 1f, int steps = 24, bool lift = true)
    {
        // The stroke starts at angle 0 and each Move turns 2π·turns/steps further, so the final
        // Move and the Up share a point. At 1.1 turns in 26 steps, each move is about 15.2° and
        // the stroke ends 36° past its start, crossing it. At 0.88 turns in 22 steps, it stops
        // 43.2° short, about 147 units from its start when r is 200.
        Down(c.x + r, c.y);
        for (int i = 1; i <= steps; i++)
            Move(c.x + r * Mathf.Cos(2 * Mathf.PI * turns * i / steps), c.y + r * Mathf.Sin(2 * Mathf.PI * turns * i / steps));
        if (lift) Up(c.x + r * Mathf.Cos(2 * Mathf.PI * turns), c.y + r * Mathf.Sin(2 * Mathf.PI * turns));
    }

    // A loop round entity e where it will be in a moment
    void Lasso(Entity e, float r = 200, float turns = 1f, int steps = 24, bool lift = true)
    {
        // Samples the position a frame apart and projects that one-frame displacement twelve
        // frames ahead. An entity moving 5 units a frame gets a loop centred 60 units further
        // along its path, where it will be while the stroke is drawn.
        var p = Pos(e);
        Wait(Frame);
        Loop(Pos(e) + (Pos(e) - p) * 12, r, turns, steps, lift);
    }

    // The clock's change over `play`, not counting the time it took
    static float Gain(Action play)
    {
        // Time.time is read alongside the clock so the ordinary countdown during play is added
        // back. If play lasts 0.4 s and earns a 1.2 s bonus, Left rises by 0.8 and the result is
        // 1.2. A clock at half speed over one second of Time.time gives 0.5.
        float left = Left, t = Time.time;
        play();
        return Left - left + (Time.time - t);
    }

    /// <summary>
    /// Polls once a frame for up to `seconds` and returns the first entity of type T that passes
    /// `ok`; on timeout the exception carries Show()'s dump of the scene.
    /// </summary>
    T WaitFor<T>(Func<T, bool> ok, float seconds = 20) where T : Entity
    {
        for (float t = 0; t < seconds; t += Frame, Wait(Frame))
            foreach (var e in Gm.entities.OfType<T>().Where(ok).ToList()) return e;
        throw new Exception("none came\n" + Show());
    }

    static bool InField(Entity e) => Mathf.Abs(Pos(e).x) < 500 && Mathf.Abs(Pos(e).y) < 700;
    /// <summary>
    /// InField keeps targets within 500 sideways and 700 up or down of the centre. Alone also
    /// requires no airplane within 650, so a 200-radius loop round the target leaves room before
    /// any airplane.
    /// </summary>
    static bool Alone(Entity e) => InField(e) && !Gm.entities.OfType<Airplane>().Any(a => (Pos(a) - Pos(e)).magnitude < 650);

    [Fact]
    public void Countdown_TapToStart_ReadyGo_ThenTheClockRuns()
    {
        TapReadyGo("BugHunt", () => { Assert.Empty(Gm.entities); Assert.Equal(30f, Left); });
        Wait(1.5f);
        Assert.Null(Text("CountdownText"));
        Assert.True(Left < 30f);
    }

    [Fact]
    public void Lasso_ClosedRoundABug_CountsIt_AndAddsTime()
    {
        Begin();
        var bug = WaitFor<Bug>(Alone);
        float gain = Gain(() => Lasso(bug));
        Assert.DoesNotContain(bug, Gm.entities);
        int n = Gm.playerScore.GetScore();
        Assert.Equal("Bugs: " + n, Text("BugCount"));
        Assert.Contains(n + "X TIME BONUS", Texts());
        Assert.StartsWith("bug_onion_win", Onion);
        // The bonus follows n^1.3 / 2 for the score n after the catch: a score of 1 gives 0.5 s,
        // and a score of 2 gives about 1.23 s.
        Assert.Equal(Mathf.Pow(n, 1.3f) / 2, gain, 2);
    }

    [Fact]
    public void Bugs_SpawnAtTheEdges_MoveTheirOwnWays_CaughtOnesAnimateBackToThePool()
    {
        Begin();
        var old = Gm.entities.ToList();
        var track = new Dictionary<Entity, List<Vector2>>();
        // Each entity absent at the start gets its own list of positions, one per frame for 300
        // frames. A list's first entry is that entity's spawn point, checked at 955 to 975 from
        // the centre on either side.
        for (int f = 0; f < 300; f++, Wait(Frame))
            foreach (var e in Gm.entities.Except(old))
                (track.TryGetValue(e, out var l) ? l : track[e] = new List<Vector2>()).Add(Pos(e));
        Assert.All(track.Values, l => Assert.InRange(Mathf.Abs(l[0].x), 955f, 975f));
        Assert.Contains(track.Keys, e => e is Beatle);
        Assert.Contains(track.Keys, e => e is Butterfly);
        var fly = track.Where(k => k.Key is Dragonfly).OrderByDescending(k => k.Value.Count).First().Value;
        var speeds = fly.Skip(1).Select((p, i) => (p - fly[i]).magnitude / Frame).ToList();
        Assert.Contains(speeds, v => v > 120);   // the dragonfly darts
        Assert.Contains(speeds, v => v < 25);    // and stops

        var bug = WaitFor<Bug>(Alone);
        var clip = bug.GetComponentInChildren<GAFBakedMovieClip>();
        string anim = clip.currentSequence.name;
        Lasso(bug);
        Assert.Equal(anim + "_caught", clip.currentSequence.name);
        Wait(1.2f);
        Assert.DoesNotContain(bug, Object.FindObjectsOfType<Bug>());
        // Waiting for this same instance shows the caught bug is reused from the pool rather than
        // replaced.
        WaitFor<Bug>(b => b == bug);   // the pooled one comes back at an edge
        Assert.InRange(Mathf.Abs(Pos(bug).x), 955f, 975f);
    }

    [Fact]
    public void Airplanes_TrailsFollow_CaughtOrTouchingOnionCosts2Seconds()
    {
        Begin();
        var plane = WaitFor<Airplane>(InField);
        var trail = Object.FindObjectsOfType<AirplaneTrail>().First(t => Pos(t) == Pos(plane));
        Wait(0.5f);
        Assert.Equal(Pos(plane), Pos(trail));
        Assert.Equal(-2f, Gain(() => Lasso(plane, 150)), 2);
        Assert.Contains("-2 seconds!", Texts());
        Assert.Equal(0, Gm.playerScore.GetScore());
        Assert.Equal(0f, Line.startColor.g);   // red
        Assert.StartsWith("bug_onion_lose", Onion);
        // The camera rests at (0, 0, -10); being anywhere else right after the catch is the shake.
        Assert.NotEqual(new Vector3(0, 0, -10), Camera.main.transform.position);   // the shake
        Wait(2);
        Within(30, () => Shows("-2 seconds!"));   // one flies into Onion
        Assert.Contains("-2 seconds!", Texts());
    }

    [Fact]
    public void Clock_Runs30s_PulsesAtTheEnd_ThenGameOverTalliesTwoTicketsABug()
    {
        Begin();
        var pie = Find("CountdownClock");
        int full = pie.GetComponent<MeshFilter>().mesh.vertexCount;
        Lasso(WaitFor<Bug>(Alone));
        int bugs = Gm.playerScore.GetScore();
        Wait(Left - 5.5f);
        Assert.True(pie.GetComponent<MeshFilter>().mesh.vertexCount < full / 3);
        float pulse = 0;
        // Steps a frame at a time until game over pauses the game, keeping the largest x scale the
        // pie reached while pulsing.
        for (; !Gm.IsPaused(); Wait(Frame)) pulse = Mathf.Max(pulse, pie.transform.localScale.x);
        Assert.True(pulse > 1.1f);
        Assert.Contains("Game Over", Texts());
        Assert.Equal(2 * bugs, Tickets);
        Wait(2);
        Tally("BugHunt", bugs, 2 * bugs);
    }

    [Fact]
    public void Continue_AfterTheAd_Gives20sAndANewCountdown()
    {
        Begin();
        Wait(Left + 2);
        // Inside the callback the continue has just set the clock to 20 s; afterwards the new
        // countdown and play leave it between 17 and 19.9.
        ContinueAfterAd(() => Assert.InRange(Left, 20f, 20.2f));
        Assert.InRange(Left, 17f, 19.9f);
    }

    [Fact]
    public void Pause_ByEscapeOrFocusLoss_FreezesTheGameAndDropsTheLine_UntilResume()
    {
        Begin();
        PauseByEscapeAndFocusLoss(() => (Left, Pos(Gm.entities[0])), 2, before: () => { Down(0, 0); Move(150, 0); },
            paused: () => { Assert.Equal(0, Line.positionCount); Up(150, 0); }, resumed: (then, now) => Assert.True(now.Item1 < then.Item1));
    }

    [Fact]
    public void Tutorial_OnTheFirstRun_OneBugThenThreeAndAPlane_NotAfter()
    {
        Begin(false);
        Assert.Contains("Draw a loop around the bug!", Texts());
        var bug = Assert.Single(Gm.entities);
        Wait(6);
        // After six seconds the lone tutorial bug sits within 60 of the centre, so a fixed loop
        // round the origin encloses it.
        Assert.True(Pos(bug).magnitude < 60);
        Assert.Equal(30f, Left);   // the clock waits
        Loop(Vector2.zero, 200);
        Wait(1);
        Assert.Contains("Catch the bugs, but not the airplanes!", Texts());
        Assert.Equal(3, Gm.entities.OfType<Bug>().Count());
        Assert.Single(Gm.entities.OfType<Airplane>());
        Wait(6);
        Loop(Vector2.zero, 250);
        Wait(3);
        Assert.Equal("Bugs: 4", Text("BugCount"));
        Assert.Null(Find("Tutorial"));
        Assert.True(Gm.entities.Count > 1);   // spawning
        Assert.True(Left < 30);

        Restart("BugHunt");
        Tap(0, 0);
        Wait(3);
        Assert.DoesNotContain("Draw a loop around the bug!", Texts());
        Assert.True(Left < 30);
    }

    [Fact]
    public void Trophy1_MakesThePlanesHarmlessFor5s()
    {
        Load("BugHunt");
        Assert.Null(Find("Trophy1Button"));
        UnlockAllTrophies();
        Begin();
        Assert.NotNull(Find("bug_onion"));   // costumes bought but not equipped
        var plane = WaitFor<Airplane>(InField);
        Click("Trophy1Button");
        Assert.Null(Find("Trophy1Button"));   // used up
        Assert.Equal(0.35f, plane.GetComponent<SpriteRenderer>().color.a, 2);
        Assert.False(plane.GetComponent<Collider2D>().enabled);
        Assert.Equal(0f, Gain(() => Lasso(plane, 150)), 2);
        Assert.DoesNotContain("-2 seconds!", Texts());
        Wait(5);
        var next = WaitFor<Airplane>(a => a.GetComponent<Collider2D>().enabled);   // harmful again
        Assert.Equal(1f, next.GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void Trophy2_TheFlowerLuresTheBugsFor5s_Trophy3_SlowsTheGameToHalfSpeedFor5GameSeconds()
    {
        UnlockAllTrophies();
        Begin();
        Wait(6);
        var bugs = Gm.entities.OfType<Bug>().ToList();
        float spread() => bugs.Average(b => Pos(b).magnitude);
        float before = spread();
        Click("Trophy2Button");
        var flower = Find("Flower");
        Assert.Equal(Vector3.zero, flower.transform.position);
        Wait(5);
        float lured = spread();
        Assert.True(lured < before / 2);
        Wait(0.3f);
        Assert.False(flower.activeSelf);
        Wait(5);
        Assert.True(spread() > lured * 1.5f);   // free again
        Click("Trophy3Button");
        // Half speed makes the clock lose 0.5 s over one second of Time.time, so Gain reports 0.5.
        // By 10.5 s after the click, past 5 game seconds at half speed, the clock keeps pace again
        // and Gain is 0.
        Assert.Equal(0.5f, Gain(() => Wait(1)), 2);
        Wait(9.5f);
        Assert.Equal(0f, Gain(() => Wait(1)), 2);
    }

    [Fact]
    public void Trophies4And5_BoughtAndEquippedAtTheCabinet_DressOnion()
    {
        EarnTickets();
        foreach (var (trophy, costume) in new[] { (3, "bug_goldnet"), (4, "bug_headdress") })
        {
            OpenCabinet("BugHunt");
            Shop("BugHunt", trophy == 3 ? new[] { 3 } : new[] { 3, 4 }, 3, 4);   // for 4, the net off
            Begin();
            Assert.Null(Find("bug_onion"));
            Assert.Equal(costume + "_idle", Find(costume).GetComponent<GAFBakedMovieClip>().currentSequence.name);
            Assert.Equal(trophy == 3 ? 8000 : 5000, Tickets);
        }
    }

    [Fact]
    public void Loop_ClosesByCrossingAtOnce_OrByLiftingNearItsStart_AnOpenStrokeTurnsRedAndFades()
    {
        Begin();
        Drag(-600, -200, 600, 200, 0.6f);
        Assert.Equal(0f, Line.startColor.g);
        Wait(0.3f);
        Assert.True(Line.startColor.a < 0.6f);   // fading
        Assert.Equal("Bugs: 0", Text("BugCount"));
        var bug = WaitFor<Bug>(Alone);
        // The finger stays down, so this catch can only come from the stroke crossing itself; the
        // next one can only come from the later Up.
        Lasso(bug, 200, 1.1f, 26, false);
        Assert.DoesNotContain(bug, Gm.entities);   // caught before the finger lifts
        Up(0, 0);
        bug = WaitFor<Bug>(Alone);
        Lasso(bug, 200, 0.88f, 22, false);
        Assert.Contains(bug, Gm.entities);   // an open loop...
        Up(0, 0);
        Assert.DoesNotContain(bug, Gm.entities);   // ...lifted within 200 of its start
    }

    // Lassoes 2+ bugs close together, nothing else near, kinds passing `kinds`; returns the time added beyond their bonus
    float LassoGroup(Func<Bug[], bool> kinds)
    {
        for (float t = 0; t < 30; t += Frame, Wait(Frame))
            foreach (var b in Gm.entities.OfType<Bug>().Where(Alone).ToList())
            {
                var near = Gm.entities.Where(e => (Pos(e) - Pos(b)).magnitude < 330).ToList();
                // A group counts when at least two entities are within 330 of the centre bug, all
                // of them within 140 and all of them bugs. The 230-radius loop then encloses each
                // one, and nothing else lies between 140 and 330.
                if (near.Count < 2 || near.Any(e => (Pos(e) - Pos(b)).magnitude > 140 || !(e is Bug)) || !kinds(near.Cast<Bug>().ToArray())) continue;
                int score = Gm.playerScore.GetScore();
                float gain = Gain(() => Lasso(b, 230));
                Assert.All(near, e => Assert.DoesNotContain(e, Gm.entities));
                // Subtracts the ordinary catch bonus for the score gained, leaving only extra
                // time. Two bugs give 2^1.3 / 2 ≈ 1.23 s, so a 5.23 s gain returns 4.
                return gain - Mathf.Pow(Gm.playerScore.GetScore() - score, 1.3f) / 2;
            }
        throw new Exception("no group came");
    }

    [Fact]
    public void BugMatch_TwoOrMoreOfOneKindAdd4s_MixedKindsDoNot()
    {
        Begin();
        Assert.Equal(0f, LassoGroup(g => g.Any(b => b.GetBugType() != g[0].GetBugType())), 2);
        Assert.DoesNotContain("Bug Match Bonus!", Texts());
        Restart(null);
        // After Restart(null), the forced kind makes every spawned bug the same type, so a
        // same-kind group can form; the earlier predicate needed two kinds.
        Begin(true, 2);   // butterflies only
        Assert.Equal(4f, LassoGroup(g => g.All(b => b.GetBugType() == g[0].GetBugType())), 2);
        Assert.Contains("Bug Match Bonus!", Texts());
    }

    [Fact]
    public void Airplanes_FlyFasterTheLaterTheyCome_AndGoBackToThePoolPastTheEdge()
    {
        Begin();
        var plane = WaitFor<Airplane>(a => true);
        float Speed(float since)
        {
            // Reseeding the engine's random generator with 7 before DetermineSpeed makes its
            // random part repeat, so two calls differ only by `since`. The speed is read from one
            // frame of motion.
            UnityEngine.Random.InitState(7);   // the same random part each time
            plane.DetermineSpeed(since);
            var p = Pos(plane);
            Wait(Frame);
            return (Pos(plane) - p).magnitude / Frame;
        }
        // A difference of 90 over 60 s of play is 1.5 more per second; equal speeds at 99 and 300
        // show the rise is capped.
        Assert.Equal(90f, Speed(60) - Speed(0), 1);   // 1.5 more a second of play...
        Assert.Equal(Speed(99), Speed(300), 1);       // ...up to 100 s
        var last = Pos(plane);
        // Tracks the plane until it leaves the entity list; its last seen x lies past 768 + 240 =
        // 1008 from the centre, and its object is left inactive.
        for (; Gm.entities.Contains(plane); Wait(Frame)) last = Pos(plane);
        Assert.True(Mathf.Abs(last.x) > 768 + 240);
        Assert.False(plane.gameObject.activeSelf);
    }
}
