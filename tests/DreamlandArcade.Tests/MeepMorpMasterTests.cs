/*
 * Plays MeepMorpMaster through the touch, drag and key input of the Play base class and checks it
 * by reading scene objects, texts and component state. The helper properties reach the player
 * through GM.instance on each access, and the MmmPos extensions read world positions and sprite
 * names. Every test except the countdown one starts through Begin or Buy, which both set goTime,
 * the moment play begins, for later timing checks. Catch and WalkTo form the steering loop: Catch
 * keeps picking the lowest target, and WalkTo holds a screen side until the basket's predicted
 * stop lies under it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeepMorpMaster;
using UnityEngine;
using Xunit;
using GM = MeepMorpMaster.GameManager;
using Object = UnityEngine.Object;

/// <summary>
/// Extension readers for any Component; Sprite expects a SpriteRenderer with a sprite on the same
/// object.
/// </summary>
static class MmmPos
{
    public static float X(this Component c) => c.transform.position.x;
    public static float Y(this Component c) => c.transform.position.y;
    public static string Sprite(this Component c) => c.GetComponent<UnityEngine.SpriteRenderer>().sprite.name;
}

// MeepMorpMaster, played by touches from its scene (seeded by Play, so each run repeats).
public class MeepMorpMasterTests : Play
{
    /// <summary>
    /// One engine step; WalkTo and Catch count waits in multiples of it.
    /// </summary>
    const float Frame = EngineHost.FrameTime;
    /// <summary>
    /// Looked up again on every access, so it follows the new player after a Restart.
    /// </summary>
    static MeepMorpMaster.PlayerInput P => GM.instance.player.GetComponent<MeepMorpMaster.PlayerInput>();
    static BasketScript Basket => P.GetComponentInChildren<BasketScript>();
    static float BasketX => Basket.X();
    static int Lives => P.GetComponent<PlayerHealth>().GetHealth();
    static string Body => P.GetComponentsInChildren<GAF.Core.GAFBakedMovieClip>().First(c => c.name == "body").currentSequence.name;
    /// <summary>
    /// Objects already caught are left out, so a stacked piece is not counted as falling.
    /// </summary>
    static FallingObject[] Falling(string tag) => All<FallingObject>().Where(f => f.tag == tag && !f.IsCollected()).ToArray();
    static bool Paused => GM.instance.IsPaused();
    /// <summary>
    /// Time.time when play begins, set by Begin and Buy; spawn times, the meep bonus and power-up
    /// timing are measured from it.
    /// </summary>
    float goTime;

    // Opens the game (tutorial seen unless `tutorial`) and taps through the countdown.
    void Begin(bool tutorial = false)
    {
        StartGame("MeepMorpMaster", 0, tutorial);
        Assert.True(Within(5, () => !Paused));
        goTime = Time.time;
        Wait(0.1f);
    }

    // Holds a side until the basket stands (after Peridot's slide) under x.
    void WalkTo(float x)
    {
        float dx = x - BasketX;
        // Close enough: only waits three frames, so a Catch loop still lets time pass.
        if (Mathf.Abs(dx) < 40) { Wait(Frame * 3); return; }
        Down(Mathf.Sign(dx) * 700, -300);
        // Capped at 60 frames, so a target that drifts away cannot hold the touch forever; Up
        // always follows.
        for (int i = 0; i < 60; i++)
        {
            // Gap left once a nine-frame slide at the current speed is taken off: with the basket
            // 200 short of x and a slide worth 170, rest is 30, under 40, so the side is released.
            float rest = x - BasketX - P.GetSpeed() * Frame * 9;
            // A flipped sign means the predicted stop already overshoots x, so release as well.
            if (Mathf.Abs(rest) < 40 || Mathf.Sign(rest) != Mathf.Sign(dx)) break;
            EngineHost.Step();
        }
        Up(Mathf.Sign(dx) * 700, -300);
    }

    // Plays until `done`: walks under the lowest falling junk (or power-up, or `tag` object).
    void Catch(Func<bool> done, float seconds = 30, string tag = "Good")
    {
        for (float end = Time.time + seconds; Time.time < end && !done();)
        {
            // Power-ups are chased whatever the tag; objects at or below -520 are skipped, and the
            // lowest of the rest comes first.
            var f = All<FallingObject>().Where(o => (o.tag == tag || o is PowerUp) && !o.IsCollected() && o.Y() > -520)
                .OrderBy(o => o.Y()).FirstOrDefault();
            if (f != null) WalkTo(f.X()); else Wait(Frame * 3);
        }
        // On failure, the message is the scene dump from Show.
        Assert.True(done(), Show());
    }

    void TapBasket() => Tap(BasketX, Basket.Y());

    [Fact]
    public void Countdown_TapToStart_ReadyGo()
    {
        // Runs while "Tap to start" holds the game paused: two seconds there spawn no junk.
        TapReadyGo("MeepMorpMaster", () => { Wait(2); Assert.Empty(Falling("Good")); });
        Wait(1.5f);
        Assert.False(Paused || Active("CountdownText"));
        Assert.Single(Falling("Good"));
    }

    [Fact]
    public void Pause_ByEscapeAndFocusLoss_ResumeButton()
    {
        Begin();
        Wait(1);
        var junk = Falling("Good")[0].transform;
        // Half a second after Resume, falling at 500/s, the junk has dropped about 250, with 20 of
        // slack above.
        PauseByEscapeAndFocusLoss(() => junk.position.y, resumed: (y, now) => Assert.InRange(y - now, 250f, 270f));
    }

    [Fact]
    public void Tutorial_OnFirstRun_NotAfter()
    {
        Begin(tutorial: true);
        Wait(2);
        Assert.True(Shows("Hold the left or right side of the screen to walk."));
        Assert.Empty(Falling("Good"));
        Hold(700, -300, 0.5f);
        Wait(5);
        Assert.True(Shows("Catch the falling junk in your basket!"));
        // Two pieces caught move the tutorial to its basket step.
        Catch(() => Basket.GetCapacity() == 2);
        Wait(1);
        Assert.True(Shows("Tap the basket to turn your junk into a meep morp!"));
        TapBasket();
        // Plays on until an oil can, a SwipeObject, exists.
        Catch(() => All<SwipeObject>().FirstOrDefault() != null);
        Wait(4);
        Assert.True(Shows("Grab the oil can and fling it away!"));
        var oil = All<SwipeObject>().FirstOrDefault().transform.position;
        Drag(oil.x, oil.y, oil.x + 300, oil.y + 300, 0.2f);
        Wait(3);
        // Finishing the oil step saves the tutorial flag as 1.
        Assert.Equal(1, ProgressTracker.GetInt("MeepMorpMaster_tutorial"));
        Assert.False(Active("Tutorial"));

        // Same save folder, so the flag survives and the tutorial is skipped.
        Restart("MeepMorpMaster");
        Tap(0, 0);
        Wait(2.5f);
        Assert.False(Shows("Hold the left or right side"));
        Assert.Single(Falling("Good"));
    }

    [Fact]
    public void Walk_HoldLeftOrRight_InsideTheMap()
    {
        Begin();
        Hold(700, -300, 0.5f);
        Assert.True(P.X() > 200);
        Assert.Equal("mm_peridot_walk", Body);
        // Facing is the sign of localScale.x: -1 while walking right, 1 while walking left.
        Assert.Equal(-1, P.transform.localScale.x);
        Hold(300, 800, 3);                                   // anywhere right of the middle
        Assert.InRange(P.X(), 560f, 668f);  // the map, narrowed by 100 each side
        Wait(1);
        Assert.Equal("mm_peridot_idle", Body);
        Hold(-700, -300, 4);
        Assert.InRange(P.X(), -668f, -560f);
        Assert.Equal(1, P.transform.localScale.x);
    }

    [Fact]
    public void GoodAndBad_Fall_SpawningFasterOverTime()
    {
        Begin();
        List<float> good = new List<float>(), bad = new List<float>();
        var was = new FallingObject[0];
        Catch(() =>
        {
            foreach (var f in Falling("Good").Where(f => f.Y() > 0))
            {
                // Spawn time from height: a piece at y 1024 gives (1524 - 1024) / 500 = 1 s before
                // now.
                float t = Time.time - (1524 - f.Y()) / 500;   // they fall at 500/s from 500 above the map
                // The same piece is seen on many frames; estimates within 0.2 s count once.
                if (!good.Any(s => Mathf.Abs(s - t) < 0.2f)) good.Add(t);
            }
            var now = Falling("Bad").Where(f => f.Y() > 0).ToArray();
            // Only pieces new above y 0 since the last poll are added, each stamped with seconds
            // since goTime.
            bad.AddRange(now.Except(was).Select(f => Time.time - goTime));
            was = now;
            // Play on for 40 s after GO, Catch collecting the samples meanwhile.
            return Time.time > goTime + 40;
        }, 45);
        good.Sort();
        // Precision 1 compares rounded to one decimal place.
        Assert.Equal(2.9f, good[1] - good[0], 1);                  // one every 3 s, 0.1 s sooner each time
        Assert.Equal(2.8f, good[2] - good[1], 1);
        Assert.Equal(2f, good[good.Count - 1] - good[good.Count - 2], 1);   // down to one every 2 s
        // Late spawns must outnumber early ones by more than half: 7 after 30 s against 4 before
        // 10 s passes.
        Assert.True(bad.Count(t => t > 30) * 2 > bad.Count(t => t < 10) * 3);   // 0.05 s sooner each time
    }

    [Fact]
    public void CaughtJunk_Stacks_TappedBasketMakesAMeep()
    {
        Begin();
        // two caught, and no garbage about to land in the basket (it would knock them out)
        Catch(() => Basket.GetCapacity() == 2 && !Falling("Bad").Any(f => Mathf.Abs(f.X() - BasketX) < 250 && f.Y() < -200));
        // Caught pieces are children of the basket; sorted from the bottom up.
        var stack = All<FallingObject>().Where(f => f.transform.parent == Basket.transform).OrderBy(f => f.Y()).ToArray();
        Assert.Equal(110f, stack[1].Y() - stack[0].Y(), 1);
        TapBasket();
        // The bonus expected from the elapsed time: 13.4 s gives floor(6.7) = 6; the check below
        // also accepts 5.
        int bonus = Mathf.FloorToInt((Time.time - goTime) / 2f);
        Assert.Equal(0, Basket.GetCapacity());
        Assert.Equal("+40", Text("MeepScore"));
        Assert.InRange(int.Parse(Text("MeepBonus").Replace("Meep Morp Bonus +", "")), bonus - 1, bonus);
        // 17 is the length of "Meep Morp Bonus +", so the rest is the bonus number.
        Assert.Equal("Score: " + (40 + int.Parse(Text("MeepBonus").Substring(17))), Text("ScoreText"));
        Assert.Equal("x 8", Text("TicketCount"));
        Assert.Equal("mm_peridot_mmget", Body);
        float v = Mathf.Abs(P.GetSpeed());
        Hold(700, -300, 0.3f);                               // no walking during the get animation
        // During the get animation, holding a side must not raise the speed.
        Assert.True(Mathf.Abs(P.GetSpeed()) <= v);
        Wait(0.5f);
        // The stacked pieces gather within 160 of the world origin as the meep forms.
        Assert.All(stack, f => Assert.True(f.transform.position.magnitude < 160));   // the meep shows in the middle
        Wait(2.5f);
        Assert.Equal(1, P.GetComponent<MeepMorpMaster.PlayerScore>().GetMeepsCreated());
        P.GetComponent<PlayerHealth>().SetInvulnerability(1000);   // (hearts aside)
        string voices = "";
        // Up to five one-piece meeps, keeping the sound names after each, until the neutral voice
        // line is heard.
        for (int i = 0; i < 5 && !voices.Contains("peridot_neutral"); i++)   // a voice line, a third of the time
        {
            Catch(() => Basket.GetCapacity() == 1);
            TapBasket();
            voices += string.Join(",", Host.Sounds());
        }
        Assert.Contains("peridot_neutral", voices);
    }

    [Fact]
    public void FullBasket_MeepsItself_GarbageSpillsTheStack()
    {
        Begin();
        // The score stays 0 until a full basket meeps by itself, hence the longer 60 s.
        Catch(() => Text("ScoreText") != "Score: 0", 60);
        Assert.Equal("+250", Text("MeepScore"));             // 5 caught: 5*5*10
        Assert.Equal("x 50", Text("TicketCount"));
        Catch(() => Basket.GetCapacity() > 0);
        // With one piece stacked, Catch now chases "Bad" objects until one empties the basket.
        Catch(() => Basket.GetCapacity() == 0, 40, "Bad");   // now under the garbage
        Wait(0.2f);
        Assert.Equal("mm_peridot_damage", Body);
        Assert.Equal("x 50", Text("TicketCount"));
    }

    [Fact]
    public void JunkOnTheGround_CostsAHeart_GarbageOnlyBreaks()
    {
        Begin();
        var junk = Falling("Good")[0];
        // Standing still, the first junk lands uncaught and takes a heart.
        Assert.True(Within(20, () => Lives < 3));
        Assert.InRange(junk.Y(), -950f, -800f);
        Assert.Equal("mm_peridot_damage", Body);
        // The camera off its rest position shows the shake.
        Assert.NotEqual(new Vector3(0, 0, -10), Camera.main.transform.position);
        Assert.NotEqual(Find("Heart0").GetComponent<UnityEngine.UI.Image>().color, Find("Heart2").GetComponent<UnityEngine.UI.Image>().color);   // a heart greyed
        Wait(1);
        var bad = Falling("Bad").OrderBy(f => f.Y()).First();
        // A broken garbage piece loses its collider; the heart count below must stay at 2.
        Assert.True(Within(10, () => !bad.GetComponent<Collider2D>().enabled));
        Assert.Equal(2, Lives);
        Assert.NotNull(bad.transform.Find("hitParticle"));
    }

    [Fact]
    public void Oil_BreaksIntoASlowingPuddle_FlungAwayByTouch()
    {
        Begin();
        // Waits for a SwipeObject whose sprite is set, the puddle, up to 40 s.
        Catch(() => All<SwipeObject>().Any(s => s.GetComponent<SpriteRenderer>().sprite != null), 40);
        var oil = All<SwipeObject>().FirstOrDefault();
        Assert.Equal("mm_oil_puddle", oil.Sprite());
        float y = oil.Y();
        Wait(1);
        Assert.Equal(y, oil.Y());
        float dir = Mathf.Sign(oil.X() - P.X());
        Hold(dir * 700, -300, 0.5f);
        // Speed after half a second of free walking, the base for the slowdown check.
        float free = Mathf.Abs(P.GetSpeed());
        while (Mathf.Abs(P.X() - oil.X()) > 150) Hold(dir * 700, -300, Frame);
        Hold(dir * 700, -300, 0.2f);
        Assert.True(Mathf.Abs(P.GetSpeed()) < free * 0.2f);
        Wait(1);
        // Grabbed 70 past the puddle's centre on the side away from Peridot, then flung up and
        // right.
        var at = oil.transform.position + new Vector3(70 * Mathf.Sign(oil.X() - P.X()), 0);
        Drag(at.x, at.y, at.x + 150, at.y + 150, 0.15f);
        Assert.Equal("mm_oil_toss", oil.Sprite());
        Wait(1);
        // Flung away: either deactivated or at least 300 above where it lay.
        Assert.True(!oil.gameObject.activeSelf || oil.Y() > y + 300);
    }

    // Buys the MeepMorpMaster trophies (by index), equipping those that are costumes, and starts the game.
    void Buy(params int[] trophies)
    {
        // Indices 3 and 4 are pressed Equip when bought; the others are only bought.
        BuyTrophies("MeepMorpMaster", trophies, 3, 4);
        // The 2.2 s after the tap cover the countdown, so goTime marks play starting.
        StartGame("MeepMorpMaster", 2.2f);
        goTime = Time.time;
    }

    void CatchPowerUp(string sprite)
    {
        Catch(() => All<PowerUp>().Any(), 60);
        var pu = Object.FindObjectOfType<PowerUp>();
        Assert.Equal(sprite, pu.Sprite());
        // Until the power-up is caught (deactivated) or passes below -700.
        Catch(() => !pu.gameObject.activeSelf || pu.Y() < -700);
        Assert.True(goTime + 5 < Time.time);                  // withheld 15 s after the last use (10 s ago at the start)
    }

    [Fact]
    public void Trophy1_AngryPeridot_ShootsBadObjectsFor10Seconds()
    {
        Buy(0);
        CatchPowerUp("mm_powerup_peridot");
        Assert.InRange(int.Parse(Text("ShootingText")), 9, 10);
        bool shot = false, zapped = false;
        Catch(() =>
        {
            shot |= All<MeepMorpMaster.Bullet>().Any();
            zapped |= All<FallingObject>().Any(f => f.tag == "Bad" && !f.GetComponent<Collider2D>().enabled && f.Y() > -800);
            return shot && zapped;
        }, 3);
        Assert.InRange(int.Parse(Text("ShootingText")), 0, 9);   // counts down
        Catch(() => !Active("ShootingText"), 20);              // (a second power-up may have been falling already)
    }

    [Fact]
    public void Trophy2_Pumpkin_PullsJunkToPeridot()
    {
        Buy(1);
        CatchPowerUp("mm_powerup_pumpkin");
        // Highest junk, the one last spawned, so it is still far from Peridot.
        var junk = Falling("Good").OrderBy(f => -f.Y()).First();
        float Gap() => Mathf.Abs(junk.X() - (P.X() - 50));   // MoveToPlayer aims at x - 50
        float gap = Gap();
        Wait(0.5f);
        Assert.EndsWith("_glow", junk.Sprite());
        // The gap must at least halve in half a second, or fall under 20 when already small.
        Assert.True(Gap() < Mathf.Max(20, gap / 2));
        Catch(() => !Falling("Good").Any(f => f.Sprite().EndsWith("glow")), 6);   // for 5 s
    }

    [Fact]
    public void Trophy3_Lapis_HandsStopBadObjects()
    {
        Buy(2);
        CatchPowerUp("mm_powerup_lapis");
        Assert.True(Active("LapiHands"));
        FallingObject bad = null;
        // Polls up to 90 frames for garbage above -50, taking the lowest of them.
        for (int i = 0; i < 90 && bad == null; i++, Wait(Frame)) bad = Falling("Bad").Where(f => f.Y() > -50).OrderBy(f => f.Y()).FirstOrDefault();
        // Time to fall from its height to -150 at 500/s, plus 0.5 s: from y -50 that is 0.2 + 0.5
        // = 0.7 s.
        Wait((bad.Y() + 150) / 500 + 0.5f);
        Assert.True(!bad.gameObject.activeSelf || bad.Y() > -300);
        Catch(() => !Active("LapiHands"), 6);
    }

    [Fact]
    public void Trophies4And5_Costumes()
    {
        foreach (var (trophy, costume) in new[] { (3, "mm_betaperidot"), (4, "mm_squaridot") })
        {
            // Nothing loaded, same save; Buy earns tickets again before shopping.
            Restart(null);
            Buy(trophy);
            Assert.True(Active(costume));
            Assert.False(Active("mm_peridot"));
            Hold(700, -300, 0.5f);
            Assert.Equal("mm_peridot_walk", P.transform.Find(costume + "/body").GetComponent<GAF.Core.GAFBakedMovieClip>().currentSequence.name);
        }
    }

    // Stands still after one meep until three junk have hit the ground.
    void Lose()
    {
        // One meep, then no more steering, so Peridot stands while junk lands.
        Catch(() => Basket.GetCapacity() == 1);
        TapBasket();
        // Up to 60 s for the lost hearts to pause the game.
        Assert.True(Within(60, () => Paused));
        Assert.True(Active("GameOverText"));
        Wait(2.5f);
        Assert.True(Active("WatchAdPanel"), Show());
    }

    [Fact]
    public void Losing_ShowsTheGameOverTally()
    {
        Begin();
        Lose();
        // The tally must show the score the run ended with.
        Tally("MeepMorpMaster", int.Parse(Text("ScoreText").Substring("Score: ".Length)), 2);
        Assert.Equal(2, Tickets);
    }

    [Fact]
    public void ContinueAfterTheAd_FullHealth()
    {
        Begin();
        Lose();
        // At "Ready?" after the ad, hearts are back to 3.
        ContinueAfterAd(() => Assert.Equal(3, Lives));
        // Play goes on: a piece can still be caught.
        Catch(() => Basket.GetCapacity() == 1);
    }

    // A power-up dropped while its trophy's 15 s are not yet over is put back in the pool; later ones still come.
    [Fact]
    public void Trophy1_PowerUpComesAgainAfterItsWithheldTime()
    {
        Buy(0);
        // Hearts aside, so the run outlasts the withheld time.
        P.GetComponent<PlayerHealth>().SetInvulnerability(1000);  // (hearts aside)
        CatchPowerUp("mm_powerup_peridot");
        // The shooting ends; drops during the following 15 s are withheld.
        Catch(() => !Active("ShootingText"), 20);  // power-ups dropped in the next 15 s are withheld
        CatchPowerUp("mm_powerup_peridot");
    }
}
