using System.Linq;
using UnityEngine;
using Xunit;
using GM = SwordTraining.GameManager;
using Shape = SwordTraining.Shape;

public class SwordTrainingTests : Play
{
    // The large shape in the middle (the one traced), or null; its colour: yellow (attack), blue (block), green, red.
    static Shape[] Shapes => Object.FindObjectsOfType<Shape>().Where(s => s.name.StartsWith("Shape")).ToArray();
    /// <summary>
    /// The traced shape sits at (0, 0, -1); queued shapes sit off to the side.
    /// </summary>
    static Shape Middle => Shapes.FirstOrDefault(s => s.transform.position == new Vector3(0, 0, -1));
    /// <summary>
    /// Alpha is forced to 1 so that colour checks ignore fading.
    /// </summary>
    static Color MiddleColor { get { var c = Middle.GetComponent<SpriteRenderer>().color; c.a = 1; return c; } }
    /// <summary>
    /// A shape counts as ready once it has grown to full scale (2) and is not yet graded green or
    /// red.
    /// </summary>
    static bool Fresh => Middle != null && Middle.transform.localScale.x >= 2f && MiddleColor != Color.green && MiddleColor != Color.red;
    static bool Attack => GM.instance.GetState() == GM.state.attack;
    static float EnemyBar => GameObject.Find("EnemyHealthBarFill").transform.localScale.x;
    static AnimationLayer Pearl => Object.FindObjectOfType<SwordTraining.EnemyController>().GetCurrentEnemy().GetComponent<AnimationLayer>();
    static float PlayerBar => GameObject.Find("PlayerHealthBarFill").transform.localScale.x;

    // Opens the game in landscape (its tutorial already seen) and taps through the countdown.
    void Start()
    {
        // Landscape screen, 2048 × 1536.
        EngineHost.SetScreen(2048, 1536);
        StartGame("SwordTraining", 3);
    }

    // Waits until a new shape is ready in the middle (or `stop` holds); returns whether there is one.
    bool WaitShape(System.Func<bool> stop)
    {
        // Polls every 0.1 s, for up to 15 s.
        for (float t = 0; t < 15 && !Fresh && !stop(); t += 0.1f) Wait(0.1f);
        return Fresh;
    }

    bool NextShape()
    {
        // The test fails with the scene dump if no shape is ready within 15 s.
        Assert.True(WaitShape(() => false), "no shape\n" + Show());
        // Returns whether the shape is critical.
        return Middle.GetCriticalShape();
    }

    // Traces the middle shape's outline at `scale` (1.5: its graded outline, a perfect trace; 0.2: a scribble in
    // its centre); `outTo` drags from the first corner out of the shape.
    void Trace(float scale = 1.5f, float outTo = 0)
    {
        var pts = Middle.GetComponent<EdgeCollider2D>().points.Select(p => p * scale).ToList();
        // This replaces the outline with one straight drag from the first corner to y = `outTo`.
        if (outTo != 0) pts = new[] { pts[0], new Vector2(pts[0].x, outTo) }.ToList();
        Down(pts[0].x, pts[0].y);
        for (int i = 1; i < pts.Count; i++)
            for (int j = 1; j <= 8; j++) { var p = Vector2.Lerp(pts[i - 1], pts[i], j / 8f); Move(p.x, p.y); }
        Up(pts[pts.Count - 1].x, pts[pts.Count - 1].y);
    }

    // Plays shapes (perfect attacks, `block` traces when blocking) until `until`; returns the attack traces.
    int PlayUntil(System.Func<bool> until, float block = 1.5f)
    {
        int attacks = 0;
        // At most 40 shapes. The loop ends when WaitShape finds no fresh shape, or when `until`
        // already holds; the assert below then requires `until`.
        for (int i = 0; i < 40 && WaitShape(until) && !until(); i++)
        {
            // Attack is counted before the trace, since a trace can end the phase.
            if (Attack) attacks++;
            Trace(Attack ? 1.5f : block);
            Wait(1.2f);
        }
        Assert.True(until(), Show());
        return attacks;
    }

    // Plays until lost (failing every block), then waits for the watch-ad panel; returns the attack traces.
    int Lose()
    {
        // A 0.2 scribble fails every block, so the player's health runs out.
        int attacks = PlayUntil(() => GM.instance.IsPaused(), 0.2f);
        Assert.True(Active("GameOverText"));
        // The watch-ad panel follows the game-over text after a delay.
        Wait(2.5f);
        Assert.True(Active("WatchAdPanel"), Show());
        return attacks;
    }

    [Fact]
    public void TapToStartThenReadyGoThenPlay()
    {
        TapReadyGo("SwordTraining");
        Wait(2.3f);
        Assert.Equal("ATTACK", Text("StateText"));
        NextShape();
    }

    [Fact]
    public void EscapeAndFocusLossPauseUntilResumed()
    {
        Start();
        bool critical = NextShape();
        PauseByEscapeAndFocusLoss(() => Text("FeedbackText"), 10, resumed: (a, b) => { });   // longer than a shape's time: no "Time's up!"
        Trace();
        Wait(0.3f);
        Assert.StartsWith("Precision bonus: 75", Text("FeedbackText"));
        Key("Escape");
        Wait(5);
        Assert.Equal(1f, EnemyBar);   // the sword's hit waits too
        Click("ResumeButton");
        Wait(2);
        // The enemy has 800 health; a hit takes 100, or 150 when critical, so the bar is 0.875 or
        // 0.8125.
        Assert.Equal(1 - (critical ? 150f : 100f) / 800, EnemyBar, 3);
    }

    [Fact]
    public void TutorialOnTheFirstRunOnly()
    {
        Load("SwordTraining");
        Tap(0, 0);
        Wait(2);
        Assert.True(Active("TutorialStep0"), Show());
        NextShape();
        Assert.True(Active("TutorialStep1"), Show());
        Assert.DoesNotContain(Shapes, s => Mathf.Abs(s.transform.position.x) > 1);   // one shape, no queue
        Trace();
        Wait(2.5f);
        Assert.True(EnemyBar < 1);
        Wait(8);
        Assert.Equal(1, ProgressTracker.GetInt("SwordTraining_tutorial"));
        Assert.Equal("ATTACK", Text("StateText"));
        Restart("SwordTraining");
        Tap(0, 0);
        Wait(2.5f);
        Assert.Equal("ATTACK", Text("StateText"));   // no tutorial step
    }

    [Fact]
    public void PhasesAlternateAndTheWaveQueuesUp()
    {
        Start();
        NextShape();
        Assert.Equal("ATTACK", Text("StateText"));
        Assert.Equal(new Color(1, 227f / 255, 0), MiddleColor);
        var queued = Shapes.Where(s => Mathf.Abs(s.transform.position.x) > 1).ToList();
        Assert.Single(queued);   // the wave's second shape, small, in the queue at the top
        Assert.Equal(0.2f, queued[0].transform.localScale.x, 3);
        // A y of 550 is the top of the screen.
        Assert.Equal(550, queued[0].transform.position.y);
        PlayUntil(() => Text("StateText") == "Ready?");
        PlayUntil(() => !Attack);
        Assert.Equal("BLOCK", Text("StateText"));
        NextShape();
        Assert.Equal(new Color(98f / 255, 230f / 255, 1), MiddleColor);
        PlayUntil(() => Attack);
        Assert.Equal("ATTACK", Text("StateText"));
    }

    [Fact]
    public void TracingGradesTheShapeAndTheSwordHits()
    {
        Start();
        NextShape();
        // This drag starts at (0, 700), outside the shape, so no grade is given.
        Down(0, 700); Move(0, 0); Up(0, 0);   // a trace must start inside the shape
        Assert.Equal("", Text("FeedbackText"));
        // A non-critical shape is needed so that the feedback does not end in "Critical Strike!".
        PlayUntil(() => Attack && Fresh && !Middle.GetCriticalShape());
        float bar = EnemyBar;
        Trace(0.2f);   // a poor trace: red, no hit
        Assert.Equal(Color.red, MiddleColor);
        Assert.Equal("Precision bonus: 0\nWatch the sides!", Text("FeedbackText"));
        Wait(2.5f);
        Assert.Equal("BLOCK", Text("EnemyDamageText"));
        Assert.Equal(bar, EnemyBar);
        NextShape();
        Trace(outTo: 700);   // leaving the shape fails it at once
        Assert.Equal(Color.red, MiddleColor);
        PlayUntil(() => Attack && Fresh && !Middle.GetCriticalShape());
        Trace();   // a close trace: green, the sword hits, the bonus scores
        Assert.Equal(Color.green, MiddleColor);
        Assert.Equal("Precision bonus: 75\nSword Slinger!", Text("FeedbackText"));
        Wait(1.5f);
        Assert.Equal("-100", Text("EnemyDamageText"));
    }

    // An outline with an upright side failed every trace.
    [Fact]
    public void ASquareTracedWellIsGreen()
    {
        EngineHost.SetScreen(2048, 1536);
        StartGame("SwordTraining", 3, setup: () =>
        {
            foreach (var prefab in Object.FindObjectOfType<SwordTraining.ShapeController>().shapePrefabs)
            {
                var square = new[] { new Vector2(-100, 100), new Vector2(100, 100), new Vector2(100, -100), new Vector2(-100, -100) };
                // The first corner is appended so that the edge closes the square's outline.
                prefab.GetComponent<EdgeCollider2D>().points = square.Append(square[0]).ToArray();
                prefab.GetComponent<PolygonCollider2D>().points = square.Select(p => p * 1.2f).ToArray();
            }
        });
        NextShape();
        Trace();
        Assert.Equal(Color.green, MiddleColor);
    }

    // A hit during a bar's shake left the bar where it had shaken to.
    [Fact]
    public void HitsInQuickSuccessionLeaveTheBarsInPlace()
    {
        Start();
        NextShape();
        var bars = new[] { Find("EnemyHealthBar").transform, Find("PlayerHealthBar").transform };
        var at = bars.Select(b => (Vector2)b.position).ToArray();
        var enemy = Object.FindObjectOfType<SwordTraining.EnemyController>().GetCurrentEnemy();
        var connie = Object.FindObjectOfType<SwordTraining.PlayerHealth>();
        // The two hits land 0.3 s apart, while the bars still shake.
        for (int i = 0; i < 2; i++) { enemy.TakeDamage(50); connie.TakeDamage(10); Wait(0.3f); }
        Wait(1.5f);
        Assert.Equal(at, bars.Select(b => (Vector2)b.position).ToArray());
    }

    [Fact]
    public void AShapeTimesOutButNotTheLastOfItsWave()
    {
        Start();
        NextShape();
        // The shape's time runs out between 5.5 s and 6.1 s.
        Wait(5.5f);
        Assert.Equal("", Text("FeedbackText"));
        Wait(0.6f);
        Assert.Equal("Time's up!", Text("FeedbackText"));
        NextShape();   // the last shape waits for the trace
        Wait(20);
        Assert.Equal(Color.yellow.r, MiddleColor.r);
    }

    // A timed-out block shape was blocked for free.
    [Fact]
    public void APoorOrTimedOutBlockLetsTheAttackThrough()
    {
        Start();
        PlayUntil(() => !Attack && Fresh && !Middle.GetCriticalShape());
        Trace(0.2f);
        Wait(1.5f);
        Assert.Equal("-35", Text("PlayerDamageText"));
        // The player has 100 health, and a failed block costs 35, so 0.65 remains.
        Assert.Equal(0.65f, PlayerBar, 3);
        NextShape();
        Trace();
        Wait(1.5f);
        Assert.Equal("BLOCK", Text("PlayerDamageText"));
        Assert.Equal(0.65f, PlayerBar, 3);
        // A shape is still queued, so this one is not its wave's last and can time out.
        PlayUntil(() => !Attack && Fresh && !Middle.GetCriticalShape() && Shapes.Any(s => Mathf.Abs(s.transform.position.x) > 1));
        Wait(6.1f);   // left untraced
        Assert.Equal("Time's up!", Text("FeedbackText"));
        Wait(1.5f);
        Assert.Equal("-35", Text("PlayerDamageText"));
        // A second 35 leaves 0.3.
        Assert.Equal(0.3f, PlayerBar, 3);
    }

    // The critical flag was read from the drawn shape.
    [Fact]
    public void CriticalShapesDoubleTheStakes()
    {
        Start();
        bool attackSeen = false, blockSeen = false;
        for (int i = 0; i < 40 && !(attackSeen && blockSeen); i++)
        {
            bool critical = NextShape(), attack = Attack;
            // Critical block shapes are traced poorly so that their damage goes through.
            Trace(critical && !attack ? 0.2f : 1.5f);
            if (critical) Assert.EndsWith("Critical Strike!", Text("FeedbackText"));
            Wait(0.6f);
            if (critical && !attack) Assert.Equal("pearl_crit", Pearl.GetCurrentSequenceName());
            Wait(0.9f);
            if (critical && attack) { Assert.Equal("-150", Text("EnemyDamageText")); attackSeen = true; }
            // A critical block that fails costs double: 2 × 35 = 70.
            if (critical && !attack) { Assert.Equal("-70", Text("PlayerDamageText")); blockSeen = true; }
            Wait(1.2f);
        }
        Assert.True(attackSeen && blockSeen);
    }

    [Fact]
    public void ADefeatedEnemyShowsTheTallyAndTheNextIsTougher()
    {
        Start();
        // Each perfect attack trace scores a precision bonus of 75.
        int score = 75 * PlayUntil(() => Active("EnemyDownPanel"));   // every attack trace perfect
        Wait(2);
        Assert.Equal("Score: " + score, Text("TallyScore"));
        Assert.StartsWith("x ", Text("TallyTickets"));   // counting up
        Assert.Equal(0, Tickets);   // paid at the game over
        NextShape();
        Assert.Equal(1f, EnemyBar);
        Assert.Equal(2, Shapes.Count(s => Mathf.Abs(s.transform.position.x) > 1));   // 3 a wave
        Wait(4.9f);   // 5.5 s per shape now
        Assert.DoesNotContain("Time's up!", Texts());
        Wait(0.4f);
        Assert.Equal("Time's up!", Text("FeedbackText"));
        PlayUntil(() => Attack && Fresh);
        bool critical = Middle.GetCriticalShape();
        Trace();
        Wait(1.5f);
        // With 1000 health a normal hit leaves 1 - 100/1000 = 0.9.
        Assert.Equal(1 - (critical ? 150f : 100f) / 1000, EnemyBar, 3);   // 800 + 200 health
        Lose();
        // The tally pays 20 tickets plus 2 per 50 points, so a score of 600 gives 20 + 24 = 44.
        int tickets = 20 + (int)(2 * score / 50f);
        Tally("SwordTraining", Object.FindObjectOfType<SwordTraining.PlayerScore>().GetScore(), tickets);
        Assert.Equal(tickets, Tickets);
    }

    [Fact]
    public void LosingShowsTheGameOverTally()
    {
        Start();
        int score = 75 * Lose();
        Tally("SwordTraining", score, 0);
    }

    [Fact]
    public void ContinueAfterTheAdRefillsHealth()
    {
        Start();
        Lose();
        Click("ContinueButton");   // (no new countdown in this game)
        Wait(1.5f);
        Assert.False(Active("GameOverUI"));
        Assert.Equal(1f, PlayerBar);
        NextShape();
        Trace();
        Wait(1.5f);
        Assert.NotEqual("", Text("FeedbackText"));
    }

    // Unlocks the game with earned tickets, buys and toggles (equips/unequips) trophies on its cabinet, plays it.
    void Equip(params int[] trophies)
    {
        BuyTrophies("SwordTraining", trophies, trophies);
        StartGame("SwordTraining", 3);
    }

    // Connie is drawn by this costume's clip.
    static bool Wears(string costume) => GameObject.Find(costume)?.GetComponent<GAF.Core.GAFBakedMovieClip>().currentSequence.name == costume + "_idle";

    [Fact]
    public void TrophiesAddHealthTimeDamageAndCostumes()
    {
        Equip(0, 1, 2);
        Assert.True(Wears("stevonnie"));   // the last costume equipped
        bool critical = NextShape();
        Wait(7);   // trophy 2: 12 s per shape
        Assert.DoesNotContain("Time's up!", Texts());
        Trace();
        Wait(1.5f);
        Assert.Equal(critical ? "-175" : "-125", Text("EnemyDamageText"));   // trophy 3: +25 dealt
        PlayUntil(() => !Attack && Fresh && !Middle.GetCriticalShape());
        Trace(0.2f);
        Wait(1.5f);
        Assert.Equal("-35", Text("PlayerDamageText"));
        // 125 of 150 health remains: 125/150 ≈ 0.833.
        Assert.Equal(125f / 150, PlayerBar, 3);   // trophy 1: 150 health; trophy 3: 10 less taken
        // Trophy indices count from zero and the comments number trophies from one, and buying
        // again toggles a trophy, so this unequips 0 to 2 and equips 3.
        Equip(0, 1, 2, 3);   // only trophy 4 on
        Assert.True(Wears("gemhuntconnie"));
        Equip(3, 4);
        Assert.True(Wears("originalconnie"));
        Equip(4, 0);
        Assert.True(Wears("overallsconnie"));
        Key("Escape");
        Click("QuitButton");   // the pause menu's other button, once the game was opened from the menus
        WaitForScene("GameSelectionMenu");
    }
}
