/*
 * Builds the BugHunt scene in code: Host.RegisterScenes finds Build by its Scene attribute, and
 * Host.Load runs it and then steps one frame. Build makes the GameManager and its trophy and pool
 * components, then the spawner and the prefabs it spawns, the player with its lasso line, ribbon
 * collider and costumes, then the HUD, clock, tutorial, trophy buttons and panels. The
 * GameManager's references are filled in at the end, once every part exists. BugPrefab, Clip,
 * Costume and TrophyButton are the helpers it repeats.
 */
using System;
using GAF.Core;
using UnityEngine;
using TMPro;
using BugHunt;

// BugHunt (portrait): Onion draws lassos round bugs; airplanes cost time. Camera of orthographic size 1024, so
// world units are the portrait design pixels (1536x2048). The player object sits at the origin: its
// PolygonCollider2D is the lasso ribbon in world coordinates; Onion's body (a trigger) stands at the bottom.
public static class BugHuntScene
{
    [Scene("BugHunt")]
    public static void Build()
    {
        // GameManager first: its Awake sets the instance that Spawner.Awake reads
        var gm = Art.Add<BugHunt.GameManager>("GameManager");
        var trophies = gm.gameObject.AddComponent<BugHunt.TrophyActivator>();
        gm.gameObject.AddComponent<ObjectPool>();
        gm.Set("music", Art.Sound("bughunt_loop", 60f)).Set("musicIntro", Art.Sound("bughunt_intro", 4f)).Set("timeUpClip", Art.Sound("time_up"));

        // Only the canvas is kept from GameScene.Begin here; ClusterBuster keeps the camera too.
        var canvas = GameScene.Begin(true, false).canvas;
        Art.Obj("Background", null, 0, 0, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Art.Sprite("bughunt_bg", 1536, 2048);

        // Spawner and its prefabs
        var spawner = Art.Add<Spawner>("Spawner");
        // All three bug kinds come from BugPrefab, so each has moveSpeed 160 and a child clip
        // named after the bug.
        spawner.bugPrefabs = new[] { BugPrefab<Beatle>("Beatle"), BugPrefab<Dragonfly>("Dragonfly"), BugPrefab<Butterfly>("Butterfly") };
        var plane = Art.Obj("Airplane", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Airplane));
        plane.GetComponent<Airplane>().spriteArray = new[] { Art.Sprite("airplane_red", 200, 80), Art.Sprite("airplane_blue", 200, 80) };
        plane.GetComponent<Airplane>().moveSpeed = 250;
        plane.GetComponent<Airplane>().gravity = 0;
        spawner.airplanePrefab = Art.Prefab(plane);
        var trail = Art.Obj("AirplaneTrail", typeof(TrailRenderer), typeof(AirplaneTrail));
        trail.GetComponent<TrailRenderer>().time = 1.5f;
        spawner.airplaneTrailPrefab = Art.Prefab(trail);
        var flower = Art.Obj("Flower", typeof(SpriteRenderer), typeof(Flower));
        flower.GetComponent<SpriteRenderer>().sprite = Art.Sprite("flower", 120, 120);
        spawner.flowerPrefab = Art.Prefab(flower);
        spawner.startBugs = 3;
        spawner.bugsPerSecond = 1.2f;
        spawner.airplanesPerSecond = 0.2f;
        spawner.forceBug = -1;

        // The player: lasso line and ribbon collider at the origin; Onion's costumes and body at the bottom
        var player = Art.Obj("Player", null, 0, 0, typeof(AnimationLayer), typeof(PlayerCostume), typeof(LineRenderer),
            typeof(PolygonCollider2D), typeof(Rigidbody2D), typeof(PlayerScore), typeof(BugHunt.PlayerInput));
        var input = player.GetComponent<BugHunt.PlayerInput>();
        input.enabled = false;
        var ribbon = player.GetComponent<PolygonCollider2D>();
        ribbon.isTrigger = true;
        // The ribbon starts with an empty path, so it encloses nothing; PlayerInput gets this
        // collider below as lineCollider.
        ribbon.SetPath(0, new Vector2[0]);
        // A kinematic body is not moved by gravity or forces, but it still lets the trigger
        // colliders report contacts.
        player.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        var line = player.GetComponent<LineRenderer>();
        // The player sits at the origin, so world and local points agree and the line's points are
        // plain design pixels.
        line.useWorldSpace = true;
        line.startWidth = line.endWidth = 12;
        line.enabled = false;
        // With orthographic size 1024 the view spans y -1024 to 1024; the 320-unit-tall box
        // centred at -830 covers y -990 to -670, near the bottom edge.
        var body = Art.Obj("OnionBody", player.transform, 0, -830, typeof(BoxCollider2D));
        body.GetComponent<BoxCollider2D>().size = new Vector2(220, 320);
        body.GetComponent<BoxCollider2D>().isTrigger = true;
        var costume = player.GetComponent<PlayerCostume>();
        // The default costume and both alternates sit at y -830, level with OnionBody; Costume
        // hides the alternates.
        costume.defaultCostume = new CostumeData { costumeObject = Clip("bug_onion", player.transform, -830) };
        costume.costumeData = new[] { Costume("bug_goldnet", player.transform), Costume("bug_headdress", player.transform) };
        var draw = Art.Add<ParticleSystem>("DrawParticles");
        input.lineCollider = ribbon;
        input.line = line;
        input.drawParticles = draw;
        input.minLength = 25;
        input.Set("voiceOvers", new[] { Art.Sound("onion_vo1"), Art.Sound("onion_vo2"), Art.Sound("onion_vo3") }).Set("drawingClip", Art.Sound("drawing_loop", 2f));

        // HUD: bug counter, score popups, pie clock
        var score = player.GetComponent<PlayerScore>();
        // At y 940 the counter sits 84 units below the top edge at 1024.
        score.scoreText = Art.Text("BugCount", canvas, "Bugs: 0", -500, 940);
        score.canvasObject = Art.Ui("ScoreTexts", canvas, 0, 0, 1536, 2048);
        // The popup and its BonusText child (100 units lower) are built without a parent and
        // handed to PlayerScore as a prefab.
        var popup = Art.Ui("ScorePopup", null, 0, 0, 800, 120, typeof(TextMeshProUGUI), typeof(CanvasGroup), typeof(ScoreText));
        Art.Ui("BonusText", popup.transform, 0, -100, 800, 100, typeof(TextMeshProUGUI), typeof(CanvasGroup));
        score.scoreTextPrefab = Art.Prefab(popup);
        score.Set("catchClips", new[] { Art.Sound("catch1"), Art.Sound("catch2") }).Set("failClip", Art.Sound("fail")).Set("hitPlaneClip", Art.Sound("hit_plane"));

        // At x 560 with radius 110 the pie reaches x 670 of the 768 half-width and y 970 of 1024.
        var clock = Art.Obj("CountdownClock", null, 560, 860, typeof(MeshFilter), typeof(MeshRenderer), typeof(ParticleSystem), typeof(CountdownClock));
        clock.GetComponent<MeshRenderer>().material = Art.Material("clock_pie");
        var pie = clock.GetComponent<CountdownClock>();
        pie.radius = 110;
        pie.color = new Color(1f, 0.85f, 0.2f);
        pie.Set("beepSound", Art.Sound("beep", 0.3f));
        var cps = clock.GetComponent<ParticleSystem>().main;
        // MainModule is a struct, but its setters write through to the particle system, so
        // changing the local copy is enough.
        cps.loop = false; cps.playOnAwake = false;

        // Countdown, tutorial, trophy buttons, pause and game-over panels
        GameScene.Countdown(canvas);

        var tutorial = Art.Add<BugHunt.Tutorial>("Tutorial");
        tutorial.disable = false;
        // Two steps, matching the two captions in stepUI.
        tutorial.totalSteps = 2;
        tutorial.countDownClock = clock;
        tutorial.stepUI = new[] { GameScene.Caption(canvas, "TutorialStep1", "Draw a loop around the bug!", 500),
            GameScene.Caption(canvas, "TutorialStep2", "Catch the bugs, but not the airplanes!", 500) };

        // The three buttons stand 220 units apart along y -940, set by TrophyButton.
        trophies.trophy1 = TrophyButton(canvas, "Trophy1Button", trophies.UseTrophy1, -600);
        trophies.trophy2 = TrophyButton(canvas, "Trophy2Button", trophies.UseTrophy2, -380);
        trophies.trophy3 = TrophyButton(canvas, "Trophy3Button", trophies.UseTrophy3, -160);

        var pause = GameScene.PausePanel(canvas, gm, true, "PausedText");
        GameScene.PauseButton(canvas, gm, 650, 940);

        gm.spawner = spawner;
        gm.playerScore = score;
        gm.clock = pie;
        gm.drawSystem = draw;
        gm.pausePanel = pause;
        gm.tutorial = tutorial;
        gm.playerObject = player;
        // The game-over panel is made last so that it is the canvas's last child, as
        // Cabinets.GameOverPanel requires.
        gm.gameOverPanel = Cabinets.GameOverPanel(canvas, false).gameObject;
    }

    // A bug prefab: its behaviour, an AnimationLayer and a child GAF clip (the bug's art)
    static GameObject BugPrefab<T>(string name) where T : Bug
    {
        var go = Art.Obj(name, typeof(AnimationLayer), typeof(T));
        go.GetComponent<T>().moveSpeed = 160;
        Clip(name + "Clip", go.transform);
        return Art.Prefab(go);
    }

    static GameObject Clip(string name, Transform parent, float y = 0)
    {
        var clip = Art.Clip(name, parent, 0, y);
        // Every clip made through this helper, the costumes included, plays at 18 frames per
        // second.
        clip.GetComponent<GAFBakedMovieClip>().settings.targetFPS = 18;
        return clip;
    }

    static CostumeData Costume(string name, Transform player)
    {
        var clip = Clip(name, player, -830);
        // Alternate costumes start hidden so only the default one shows.
        clip.SetActive(false);
        return new CostumeData { costumeObject = clip };
    }

    // A power-up button shown when its trophy is bought; used once a run
    static GameObject TrophyButton(Transform canvas, string name, UnityEngine.Events.UnityAction use, float x)
    {
        var b = Art.Button(name, canvas, use, x, -940);
        // This listener is added after the trophy's own action, so the action runs first and then
        // the button hides; it is also made inactive at build.
        b.onClick.AddListener(() => b.gameObject.SetActive(false));
        b.gameObject.SetActive(false);
        return b.gameObject;
    }
}
