using System.Linq;
using GAF.Core;
using UnityEngine;
using Xunit;
using KindergartenClimber;

// KindergartenClimber, played by taps and holds. Amethyst starts on a ledge by the right wall (550, -600).
public class KindergartenClimberTests : Play
{
    PlayerController Player => Object.FindObjectOfType<PlayerController>();
    string Anim => Player.GetComponent<AnimationLayer>().GetCurrentSequenceName();
    int Distance => int.Parse(Text("ScoreText").Substring("Distance: ".Length));
    bool Knocked => Anim == "kinder_amethyst_damage";

    // Opens the game (its tutorial seen before, unless `tutorial`) and plays the countdown out.
    void Begin(bool tutorial = false) => StartGame("KindergartenClimber", 2.5f, tutorial, () => Wait(0.5f));

    /// <summary>
    /// 0.9 s lets the jump reach the opposite wall.
    /// </summary>
    void Jump() { Tap(0, 0); Wait(0.9f); }

    // One of the spawner's prefabs, put where the player is (as if the world had scrolled it there).
    GameObject Meet(string prefab)
    {
        var p = Object.FindObjectOfType<KindergartenClimber.Spawner>().spawnPatternGameObjects.First(o => o.name == prefab);
        // One step lets the contact register before the caller checks it.
        var go = ObjectPool.SpawnGameObject(p, Player.transform.position);
        EngineHost.Step();
        return go;
    }

    /// <summary>
    /// Allows up to 100 × 0.2 s = 20 s for the fall to end the game.
    /// </summary>
    void Lose() { for (int i = 0; i < 100 && !Shows("Game Over"); i++) Wait(0.2f); }

    [Fact]
    public void Countdown_TapToStart_ReadyThenGo_ThenTheFirstTapJumps()
    {
        TapReadyGo("KindergartenClimber");
        Assert.Equal(550, Player.transform.position.x, 0);   // the tap only starts the countdown
        Wait(1.5f);
        // GO has gone 1.5 s after the countdown.
        Assert.DoesNotContain("GO!", Texts());
        Jump();
        Assert.Equal(-550, Player.transform.position.x, 0);
    }

    [Fact]
    public void Pause_ByEscapeAndByFocusLoss_TheResumeButtonPlaysOn()
    {
        Begin();
        Jump();
        PauseByEscapeAndFocusLoss(() => Distance);   // resumed, she slides on
    }

    [Fact]
    public void Tutorial_ShownOnTheFirstRun_NotAfterIt()
    {
        // Seed 2 fixes the random patterns, so one with an enemy comes during the tutorial.
        UnityEngine.Random.InitState(2);   // a climb that meets a pattern with an enemy during the tutorial
        Begin(tutorial: true);
        Assert.Contains("Tap to jump to the other wall!", Texts());
        for (int i = 0; i < 5; i++) Jump();   // step 0: a jump, then 3 s
        Assert.Contains("Climb as high as you can!", Texts());
        for (int i = 0; i < 4; i++) Jump();
        Assert.Contains("Hold, then let go to whip up!", Texts());
        Hold(0, 0, 0.5f);
        Wait(0.7f);
        Assert.Contains("Grab stars to fill the meter and blast off!", Texts());
        for (int i = 0; i < 6; i++) Jump();   // steps 3 and 4: 3 s and 5 s
        Assert.Contains("Watch out for the monsters!", Texts());
        // Patterns 4 to 8 hold an enemy. The trailing space stops a longer number such as 40 from
        // matching.
        Assert.Matches("Spawning pattern [4-8] ", Log.ToString());   // a pattern with an enemy came down...
        Assert.Empty(Object.FindObjectsOfType<Enemy>());   // ...without it: no enemies while the tutorial teaches
        for (int i = 0; i < 5; i++) Jump();
        Assert.DoesNotContain(Texts(), t => t.StartsWith("Watch out") || t.StartsWith("Grab stars"));
        Assert.Null(Find("Tutorial"));

        Restart("KindergartenClimber");
        Wait(0.5f);
        Tap(0, 0);
        Wait(3);
        Assert.DoesNotContain("Tap to jump to the other wall!", Texts());
    }

    [Fact]
    public void WallJump_TapsClimbTheShaft_TheWorldScrolls_DistanceIsTheScore()
    {
        Begin();
        var firstWall = Object.FindObjectsOfType<Entity>().First(e => e.name == "Wall").transform;
        Jump();
        Assert.Equal(-550, Player.transform.position.x, 0);   // clinging to the left wall
        for (int i = 0; i < 7; i++) Jump();
        Assert.True(Distance > 25, Show());
        Assert.True(firstWall.position.y < -2000);   // the world came down, the player stayed on screen
        Assert.InRange(Player.transform.position.y, -700, -500);
        // More than four pieces means the phrase was logged at least four times.
        Assert.True(Log.ToString().Split("Spawning pattern").Length > 4);   // more patterns came down from above
        int d = Distance;
        Wait(1);
        Assert.True(Distance < d);   // sliding down loses distance
        float h = Player.transform.position.y - firstWall.position.y;
        Wait(0.5f);
        // 0.5 s at 600 a second is 300 down relative to the wall, rounded to whole units.
        Assert.Equal(-300, Player.transform.position.y - firstWall.position.y - h, 0);   // at 600 a second, the cap
    }

    [Fact]
    public void Whip_HoldChargesTheMeter_ReleaseGrapplesUp()
    {
        Begin();
        Jump();
        Down(0, 0);
        Wait(0.6f);
        var meter = (RectTransform)Find("WhipMeterUI").transform;
        Assert.True(meter.sizeDelta.y > 100);
        int d = Distance;
        Up(0, 0);
        Assert.True(Find("WhipMeter").transform.Find("kinder_amethyst").gameObject.activeSelf);   // the whip shoots out
        var wall = Object.FindObjectsOfType<Entity>().First(e => e.name == "Wall").transform;
        float Height() => Player.transform.position.y - wall.position.y;
        Assert.True(Within(1, () => Anim == "kinder_amethyst_whipup"));
        float h = Height();
        EngineHost.Step();
        // 3000 a second at 30 steps a second is 100 per step.
        Assert.Equal(3000 / 30f, Height() - h, 0);   // pulled up at the whip's speed
        Wait(1);
        Assert.Equal(-550, Player.transform.position.x, 0);   // still on her wall
        Assert.True(Distance >= d + 6, Show());

        Down(0, 0);   // a hold shorter than 0.25 s is a tap: a jump
        Wait(0.15f);
        Up(0, 0);
        Wait(0.9f);
        Assert.Equal(550, Player.transform.position.x, 0);
    }

    // The chomper, bat and spikes hit as the worm does (Enemy.OnHit); the zapper by its beam's collider.
    [Theory]
    [InlineData("ClimberEnemy")]
    [InlineData("ShockEnemy")]
    public void Enemies_KnockThePlayerOff_AndTheFallEndsTheGame(string enemy)
    {
        Begin();
        Jump();
        var e = Meet(enemy);
        // The zapper's delay is cut to 0.1 s so that its beam fires within the wait.
        if (enemy == "ShockEnemy") { e.GetComponent<ShockEnemy>().timeToShock = 0.1f; Wait(0.5f); }
        Wait(0.2f);
        Assert.True(Knocked, enemy + ": " + Anim);
        Lose();
        Assert.Contains("Game Over", Texts());
    }

    [Fact]
    public void Moss_StopsTheSlide()
    {
        Begin();
        Jump();
        Meet("Moss");
        Wait(0.3f);
        int d = Distance;
        Wait(1.5f);
        // Moss holds her in place, so the distance does not change over 1.5 s.
        Assert.Equal(d, Distance);
        Tap(0, 0);   // jumping off it climbs again
        Wait(0.5f);
        Assert.True(Distance > d);
    }

    [Fact]
    public void Ticket_FliesToTheCounter_Plus10_AndTheTallyShowsTheRunsScoreAndTickets()
    {
        Begin();
        Jump();
        var ticket = Meet("Ticket");
        Wait(0.2f);
        Assert.NotEqual(Player.transform.position, ticket.transform.position);   // flying off
        Wait(0.8f);
        Assert.Equal("x 10", Text("TicketCount"));
        Assert.False(ticket.activeSelf);

        Lose();   // she slides down out of the screen
        int d = Distance;
        Wait(1);
        Assert.Equal(d, Distance);   // the game is paused
        Wait(2);
        // The score is the distance, and the tickets are the 10 from the one ticket.
        Tally("KindergartenClimber", d, 10);
    }

    [Fact]
    public void NineStars_StartTheBoost_WhichKillsEnemies_ForThreeSeconds()
    {
        Begin();
        Jump();
        // Eight stars fall short of a boost; the ninth starts it.
        for (int i = 0; i < 8; i++) Meet("Star");
        Wait(1);
        Assert.NotEqual("kinder_amethyst_attack", Anim);
        Meet("Star");
        Wait(1);
        Assert.Equal("kinder_amethyst_attack", Anim);
        Assert.True(Find("BoostParticles").activeSelf);
        int d = Distance;
        var worm = Meet("ClimberEnemy");
        Wait(0.5f);
        Assert.True(Distance > d + 15);   // 5000 a second
        Assert.False(worm.activeSelf);   // it died
        Assert.Equal("kinder_amethyst_attack", Anim);
        // About 4 s after the ninth star, a 3 s boost has ended.
        Wait(2.5f);
        Assert.NotEqual("kinder_amethyst_attack", Anim);
    }

    [Fact]
    public void ShieldPickup_AbsorbsOneHit()
    {
        Begin();
        Jump();
        Meet("ShieldPowerUp");
        Meet("ClimberEnemy");
        Wait(0.2f);
        Assert.False(Knocked);
        Meet("ClimberEnemy");
        Wait(0.2f);
        Assert.True(Knocked);
    }

    [Fact]
    public void ContinueAfterTheAd_PutsHerBackOnHerLedge_AfterACountdown()
    {
        Begin();
        Jump();
        Lose();
        Wait(2.5f);
        ContinueAfterAd(() =>
        {
            Assert.Equal(new Vector3(550, -600), Player.transform.position);
            Assert.Contains(Player.GetComponentsInChildren<Renderer>(), r => !r.enabled);   // she blinks
        });
        Assert.DoesNotContain("Game Over", Texts());
        Jump();
        Assert.Equal(-550, Player.transform.position.x, 0);
    }

    // Trophies 1-3, bought with the Trophy Room's unlock-all: a 6 s boost, a shield for the first hit, one bounce back.
    [Fact]
    public void Trophies123_LongerBoost_FirstHitShielded_OneBounceBack()
    {
        UnlockAllTrophies();
        Begin();
        Jump();
        Meet("ClimberEnemy");
        Wait(0.2f);
        Assert.False(Knocked);   // 1800s Amethyst
        Meet("ClimberEnemy");
        Wait(0.2f);
        Assert.True(Knocked);
        // Waits up to 4 s for the knocked-off animation to end.
        for (int i = 0; i < 40 && Knocked; i++) Wait(0.1f);
        Assert.DoesNotContain("Game Over", Texts());   // Kid Amethyst: one bounce back, to her start
        Assert.Equal(550, Player.transform.position.x, 0);
        for (int i = 0; i < 9; i++) Meet("Star");
        // 4.5 s in, the boost is still running, so it lasts longer than 3 s.
        Wait(4.5f);
        Assert.Equal("kinder_amethyst_attack", Anim);   // Tiger Millionaire: a 6 s boost, not 3
        // 18 is two boosts' worth of 9 stars each.
        Assert.True(Player.GetComponent<PlayerScore>().GetTotalBoost() < 18);   // the same boost: a new one takes 9 more stars
        Lose();
        Assert.Contains("Game Over", Texts());
    }

    // Trophies 4 and 5, bought and equipped in the cabinet's trophy panel: the costume, its leg, its whip.
    [Theory]
    [InlineData(3, "kinder_smokey", "kinder_amethyst_whipanim")]
    [InlineData(4, "kinder_puma", "kinder_puma_whipanim")]
    public void CostumeTrophies_DressAmethyst(int trophy, string costume, string whipAnim)
    {
        // The trophy is both bought and equipped.
        BuyTrophies("KindergartenClimber", new[] { trophy }, trophy);
        Begin();
        var player = Player.transform;
        Assert.True(player.Find(costume).gameObject.activeSelf);
        Assert.False(player.Find("kinder_amethyst").gameObject.activeSelf);
        Jump();
        Assert.StartsWith(costume + "_", Anim);
        Assert.True(player.Find(costume + "_leg").gameObject.activeSelf);   // clinging: the leg shows
        Assert.False(player.Find("kinder_amethyst_leg").gameObject.activeSelf);
        Down(0, 0);
        Wait(0.5f);
        Up(0, 0);
        // The whip arm is a child of WhipMeter named after the costume.
        var arm = Find("WhipMeter").transform.Find(costume).GetComponent<GAFBakedMovieClip>();
        Assert.Equal(whipAnim, arm.currentSequence.name);
    }

    // A leg set once the climb had begun got no slide or cling sequence.
    [Fact]
    public void ALegSetDuringTheClimbSlidesAndClings()
    {
        Begin();
        var leg = Player.transform.Find("kinder_puma_leg").gameObject;
        Player.GetComponent<PlayerAnimation>().SetLeg(leg);
        Jump();
        Assert.True(leg.activeSelf);
        // While she clings, the leg plays a sequence whose name ends in "_underlay".
        Assert.EndsWith("_underlay", leg.GetComponent<GAFBakedMovieClip>().currentSequence.name);
    }
}
