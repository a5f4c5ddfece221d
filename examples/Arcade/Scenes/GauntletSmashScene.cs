/*
 * Builds the GauntletSmash scene in landscape and wires it into its GameManager. The player is
 * built first with costumes, after-image trail, hearts, score popups, punch circle and range
 * meters, then enemy prefabs, which feed both the scripted wave patterns and the RandomSpawner.
 * The UI comes next: countdown, wave banner, tally panel, tutorial and pause panel. The manager's
 * fields are filled last, because they point at everything made before it.
 */
using System;
using UnityEngine;
using GauntletSmash;

// GauntletSmash (landscape): Garnet at the centre punches enemies walking in from both sides. Hold a half of the
// screen to charge the range meter, let go to dash and punch. Waves 1-2 are spawn patterns, 3 on are random.
public static class GauntletSmashScene
{
    // Costume children of the player: the default one, then trophies 1-5 (PlayerCostume finds them by name).
    static readonly string[] Costumes = { "guantlet_brassknuckles", "guantlet_meatbeat", "gauntlet_sardonyx", "guantlet_answer", "guantlet_1800s" };

    [Scene("GauntletSmash")]
    public static void Build()
    {
        // Landscape means orthographic size 768 and a 2048 x 1536 design screen, which the
        // background fills.
        var canvas = GameScene.Begin(false).canvas;
        Art.Image("Background", canvas, 0, 0, 2048, 1536);
        var gmObj = Art.Obj("GameManager", typeof(GauntletSmash.GameManager), typeof(GauntletSmash.TrophyActivator));
        var gm = gmObj.GetComponent<GauntletSmash.GameManager>();

        // The player: Garnet with her costumes, after-image trail, health, score and input.
        var player = Art.Obj("Player", null, 0, -430, typeof(AnimationLayer), typeof(PlayerCostume), typeof(PlayerHealth),
            typeof(PlayerScore), typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(PlayerInput));
        player.tag = "Player";
        player.GetComponent<BoxCollider2D>().size = new Vector2(200, 400);
        // Kinematic with zero gravity, the body stays where its scripts put it, yet its contacts
        // with the enemies' body-less trigger boxes still report.
        player.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        player.GetComponent<Rigidbody2D>().gravityScale = 0;
        var costume = player.GetComponent<PlayerCostume>();
        costume.defaultCostume = new CostumeData { costumeObject = Art.Clip("gauntlet", player.transform) };
        // ConvertAll keeps the order of Costumes, so element k is trophy k + 1; each of these
        // clips is hidden, while the default clip is left as made and carries no material.
        costume.costumeData = Array.ConvertAll(Costumes, n => GameScene.BlinkCostume(Art.Clip(n, player.transform)));
        var trail = Art.Add<GafAfterImage>("AfterImages", player.transform);
        var ghost = Art.Obj("GarnetAfterImage", typeof(AnimationLayer));
        Art.Clip("gauntlet_ghost", ghost.transform).AddComponent<MeshRenderer>().materials = new[] { Art.Material("afterimage") };
        // Up to 4 images spawned 0.05 s apart, so the trail covers about 0.2 s of movement.
        trail.maxAfterImages = 4;
        trail.timeBetweenImages = 0.05f;
        trail.Set("gameManager", gm).Set("afterImagePrefab", Art.Prefab(ghost)).Set("rotationParent", player.transform)
            .Set("fadeoutSpeed", 0.3f).Set("imageSpeed", 1f);

        // Three hearts at x -900, -790 and -680, y 650, one for each of the 3 maxLives.
        var hearts = GameScene.Hearts(canvas, 3, -900, 650);
        player.GetComponent<PlayerHealth>().Set("hearts", hearts).Set("maxLives", 3).Set("maxInvincibilityTime", 1f)
            .Set("takeDamageSound", Art.Sound("garnet_hurt")).Set("takeDamageVoiceOver", new[] { Art.Sound("garnet_ow", 0.5f) });

        var score = player.GetComponent<PlayerScore>();
        score.scoreTextPrefab = Popup("ScoreText");
        score.comboTextPrefab = Popup("ComboText");
        score.canvasObject = canvas.gameObject;
        score.scoreLabel = Art.Text("ScoreLabel", canvas, "Score: 0", 700, 650);

        // The punch: the circle that hits at the dash's target.
        var punchObj = Art.Obj("Punch", null, 0, -430, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(PunchScript));
        punchObj.GetComponent<SpriteRenderer>().sprite = Art.Sprite("punch_circle");
        // Alpha 0, so the circle starts invisible though its collider is present.
        punchObj.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        punchObj.GetComponent<CircleCollider2D>().radius = 120;
        var punch = punchObj.GetComponent<PunchScript>();
        punch.playerScore = score;
        punch.Set("punchClips", new[] { Art.Sound("punch0", 0.4f), Art.Sound("punch1", 0.4f) }).Set("poundClip", Art.Sound("pound", 0.8f));

        var input = player.GetComponent<PlayerInput>();
        // Meter puts each bar 10 px off centre on its side at y -700; range bars start 0 wide,
        // silhouettes are 800 wide, the same as maxRange below.
        input.rangeMeterLeft = Meter("RangeMeterLeft", canvas, -1);
        input.rangeMeterRight = Meter("RangeMeterRight", canvas, 1);
        input.shilouetteLeft = Meter("ShilouetteLeft", canvas, -1, 800);
        input.shilouetteRight = Meter("ShilouetteRight", canvas, 1, 800);
        input.punchObject = punch;
        input.Set("lightPunchLine", Art.Sounds("garnet_light", 2, 0.6f)).Set("mediumPunchLine", Art.Sounds("garnet_medium", 2, 0.6f))
            .Set("hardPunchLine", Art.Sounds("garnet_hard", 2, 0.6f)).Set("readyLine", Art.Sounds("garnet_ready", 2, 0.6f))
            .Set("strongReadyLine", Art.Sound("garnet_strong_ready")).Set("maxRange", 800).Set("tweenDuration", 1.5f).Set("moveSpeed", 1500f);

        // Enemies (ObjectPool keys them by name; the first is the "EnemySlow" Enemy.cs slows down when dying).
        var slow = Enemy("EnemySlow", "slow", 120, 1);
        var slow2 = Enemy("EnemySlow2", "slowb", 130, 1);
        var fast = Enemy("EnemyFast", "fast", 260, 1);
        var tough = Enemy("EnemyTough", "tough", 110, 2);
        var tougher = Enemy("EnemyTougher", "tougher", 100, 3);

        var spawnerObj = Art.Obj("Spawner", typeof(GauntletSmash.Spawner), typeof(RandomSpawner));
        var spawner = spawnerObj.GetComponent<GauntletSmash.Spawner>();
        // The names, patterns and delays are parallel lists: index 0 is wave1 with two EnemySlow
        // at no delay, index 1 is wave2 with three enemies.
        spawner.spawnPatternsNames.AddRange(new[] { "wave1", "wave2" });
        spawner.spawnPatterns.AddRange(new[] {
            Pattern(("EnemySlow", -100), ("EnemySlow", 200)),
            Pattern(("EnemySlow", -300), ("EnemyFast", 100), ("EnemySlow2", 600)) });
        spawner.spawnPatternDelay.AddRange(new[] { 0f, 0f });
        // Only the three kinds the patterns name are listed here; tough and tougher enemies are
        // given only to RandomSpawner.
        spawner.spawnPatternGameObjects.AddRange(new[] { slow, slow2, fast });
        var random = spawnerObj.GetComponent<RandomSpawner>();
        random.slowPrefab1 = slow; random.slowPrefab2 = slow2; random.fastPrefab = fast;
        random.toughPrefab = tough; random.tougherPrefab = tougher;

        // UI: countdown, wave banner, wave tally, tutorial, pause panel, game over.
        var cd = GameScene.Countdown(canvas, 100, "Tap to start", 400, 80);
        var waveText = GameScene.WaveText(canvas);
        var clear = GameScene.WaveClearPanel(canvas).gameObject;

        var tutorial = Art.Add<GauntletSmash.Tutorial>("Tutorial");
        tutorial.disable = false;
        tutorial.totalSteps = 5;
        tutorial.player = player;
        // fromLeft makes this enemy walk right at (150, 0), opposite to the others.
        tutorial.tutorialEnemy = Enemy("TutorialEnemy", "tutorial", 150, 1, true);
        // Five entries for the 5 steps; null marks a step with no caption, so only steps 1 and 4
        // show text.
        tutorial.stepUI = new[] { null, GameScene.FadingText(canvas, "TutorialHold", "Hold a side of the screen, then let go to punch!", 400).gameObject,
            null, null, GameScene.FadingText(canvas, "TutorialEnemyStep", "Punch the enemy when it gets close!", 400).gameObject };

        var pause = GameScene.PausePanel(canvas, gm, false);

        // Filled last, because every value is an object built above.
        gm.spawner = spawner; gm.player = input; gm.scoreKeeper = score; gm.waveClearPanel = clear; gm.waveText = waveText;
        gm.successClip = Art.Sound("wave_clear"); gm.lostClip = Art.Sound("lost");
        gm.countdownText = cd; gm.pausePanel = pause; gm.tutorial = tutorial; gm.playerObject = player;
        gm.Set("music", Art.Sound("gauntlet_music", 90f)).Set("musicIntro", Art.Sound("gauntlet_intro", 4f));
        gm.gameOverPanel = Cabinets.GameOverPanel(canvas).gameObject;
    }

    // A range meter bar growing from the centre towards side dir.
    static RectTransform Meter(string name, Transform canvas, int dir, float width = 0)
        => (RectTransform)Art.Image(name, canvas, dir * 10, -700, width, 40).transform;

    // A floating score text: on layer "ScoreText" with a box the next popup avoids.
    static GameObject Popup(string name)
    {
        // Parent null makes a root object, which is then turned into a prefab.
        var t = Art.Text(name, null, "");
        t.gameObject.layer = LayerMask.NameToLayer("ScoreText");
        // A 400 x 80 box on the ScoreText layer.
        t.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(400, 80);
        t.gameObject.AddComponent<ScoreText>();
        return Art.Prefab(t.gameObject);
    }

    // An enemy prefab: tag "Bad", trigger box, walk/death clip "<anim>_clip" as child 0, death particles.
    static GameObject Enemy(string name, string anim, float speed, int health, bool fromLeft = false)
    {
        var go = Art.Obj(name, typeof(BoxCollider2D), typeof(AnimationLayer), typeof(GauntletSmash.Enemy));
        go.tag = "Bad";
        var box = go.GetComponent<BoxCollider2D>();
        box.size = new Vector2(200, 300);
        // A trigger box with no body of its own; the player's kinematic body makes the contact
        // report.
        box.isTrigger = true;
        Art.Clip(anim + "_clip", go.transform);
        var ps = Art.Obj(name + "Particles", typeof(ParticleSystem), typeof(EnemyParticles));
        var main = ps.GetComponent<ParticleSystem>().main;
        // A single 0.3 s burst of particles that live 0.5 s, so they are gone within 0.8 s.
        main.loop = false; main.duration = 0.3f; main.startLifetime = 0.5f;
        var e = go.GetComponent<GauntletSmash.Enemy>();
        // The sign of x sets the walking direction: negative walks left.
        e.speed = new Vector2(fromLeft ? speed : -speed, 0);
        e.startHealth = health;
        e.particlePrefab = Art.Prefab(ps);
        e.particleOffset = new Vector3(0, 100, 0);
        e.particleFrame = 6;
        e.Set("damageClips", new[] { Art.Sound(anim + "_hit0", 0.3f), Art.Sound(anim + "_hit1", 0.3f) });
        return Art.Prefab(go);
    }

    // A spawn pattern: enemies at x beyond the screen edge on x's side (Spawner adds half the map width).
    static string Pattern(params (string name, float x)[] enemies)
    {
        var p = new Pattern();
        // Every pattern enemy stands at y -460, 30 below the player's -430.
        foreach (var e in enemies) p.objectList.Add(new PatternObject { name = e.name, x = e.x, y = -460 });
        return JsonUtility.ToJson(p);
    }
}
