/*
 * Builds the KindergartenClimber scene in code. Build creates the GameManager and object pool
 * first, then the canvas and HUD, the player and its costumes, the whip meter, the start ledge,
 * the spawner, the countdown, the tutorial and the pause panel. Last, it hands the built objects
 * to the GameManager and TrophyActivator. The helper methods each build one configured object, and
 * most of them turn it into a prefab with Art.Prefab. Build passes those prefabs to the player
 * controller, the whip and the spawner. The Patterns table is the spawner's data; Build adds both
 * side walls to each entry before registering it.
 */
using System;
using System.Linq;
using GAF.Core;
using UnityEngine;
using KindergartenClimber;

// KindergartenClimber (portrait): Amethyst climbs a shaft between two walls (x = ±700, 200 wide; the shaft is
// x -600..600). The world scrolls instead of the camera: the spawner lays 2048-tall patterns above the screen.
// Tap: wall-jump to the other wall; hold and let go: whip up. The player starts on a ledge (a scene object) by the right wall.
public static class KindergartenClimberScene
{
    /// <summary>
    /// Costume clip names. Index 0 is the default costume, and the other two become the alternate
    /// CostumeData entries. Each name also gets a whip-arm clip under the WhipMeter.
    /// </summary>
    static readonly string[] Costumes = { "kinder_amethyst", "kinder_smokey", "kinder_puma" };

    // Spawn patterns (x, y from the pattern's middle): name, delay, objects. Every one holds both side walls; the first
    // one's walls reach further down, so that a slide ends below the screen, not below the walls.
    static readonly (string name, float delay, (string obj, float x, float y)[] objs)[] Patterns =
    {
        ("Start", 0, new[] { ("Wall", -700f, -2048f), ("Wall", 700f, -2048f), ("Ticket", -550f, 300f), ("Ticket", 550f, 600f) }),
        ("Tickets", 0, new[] { ("Ticket", 550f, -400f), ("Ticket", -550f, 0f), ("RandomCollectable", 550f, 500f) }),
        ("Moss", 0, new[] { ("Moss", 560f, -200f), ("Moss", -560f, 500f), ("Star", 550f, 300f), ("GlueWall", -700f, -500f) }),
        ("Stars", 0, new[] { ("Star", 550f, -600f), ("Star", -550f, -200f), ("Star", 550f, 200f), ("Star", -550f, 600f) }),
        ("Chomper", 5, new[] { ("ChaserEnemy", -540f, 0f), ("Ticket", 550f, 400f) }),
        ("Worm", 5, new[] { ("ClimberEnemy", 560f, -300f), ("Star", -550f, 300f) }),
        ("Bat", 10, new[] { ("FlyerEnemy", 0f, 200f), ("RandomCollectable", -550f, -300f) }),
        ("Zapper", 15, new[] { ("ShockEnemy", 0f, 0f), ("Star", 550f, 500f) }),
        ("Spikes", 10, new[] { ("SpikeEnemy", -560f, -200f), ("SpikeEnemy", 560f, 500f), ("Ticket", 550f, -500f) }),
        ("Shield", 20, new[] { ("ShieldPowerUp", 550f, 0f), ("Star", -550f, 400f) }),
    };

    /// <summary>
    /// Build's order matters: the GameManager exists before any AnimationLayer is added, and the
    /// objects it is wired to at the end are all built before that wiring.
    /// </summary>
    [Scene("KindergartenClimber")]
    public static void Build()
    {
        // The GameManager first: every AnimationLayer's Awake looks it up.
        var gmObj = Art.Obj("GameManager", typeof(GameManager), typeof(TrophyActivator));
        var gm = gmObj.GetComponent<GameManager>();
        Art.Obj("ObjectPool", typeof(ObjectPool));
        var canvas = GameScene.Begin(true, false).canvas;
        // The background is 1536x2048, the portrait layout that the HUD coordinates below assume
        // (y up to 900, x up to 680).
        Art.Obj("Background", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Art.Sprite("kinder_bg", 1536, 2048);

        // HUD: distance, tickets, the star meter
        var scoreText = Art.Text("ScoreText", canvas, "Distance: 0", -450, 900);
        // The count and the icon are placed relative to the container: the text sits 60 to the
        // right of its centre and the icon 100 to the left.
        var tickets = Art.Ui("TicketContainer", canvas, 500, 900, 300, 100, typeof(TicketText)).GetComponent<TicketText>();
        tickets.text = Art.Text("TicketCount", tickets.transform, "x 0", 60, 0);
        tickets.img = Art.Image("TicketIcon", tickets.transform, -100, 0, 80, 80);
        var stars = Art.Image("StarContainer", canvas, 680, 500, 100, 400);
        // The mask is 80x380 inside a 100x400 container, leaving a margin of 10 on each side
        // ((100-80)/2 and (400-380)/2). PlayerScore receives it as starMask.
        var starMask = Art.Image("StarMask", stars.transform, 0, 0, 80, 380);

        // Amethyst: collider, kinematic body (for the triggers), controls, score, costumes, animation, blinking
        var player = Art.Obj("Player", null, 550, -600, typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(AnimationLayer),
            typeof(PlayerCostume), typeof(PlayerController), typeof(PlayerScore), typeof(PlayerAnimation), typeof(Blinking));
        player.tag = "Player";
        player.GetComponent<BoxCollider2D>().size = new Vector2(100, 160);
        var body = player.GetComponent<Rigidbody2D>();
        // A kinematic body is not moved by Unity's physics, and gravityScale is also 0. The fall
        // therefore comes from the controller's own values set further down (gravity -2000,
        // maxSlidingSpeed 600).
        body.bodyType = RigidbodyType2D.Kinematic;
        body.gravityScale = 0;
        var costume = player.GetComponent<PlayerCostume>();
        costume.defaultCostume = new CostumeData { costumeObject = Art.MeshClip(Costumes[0], player.transform) };
        // The alternates are built with the extra false argument that the default omits. Each also
        // gets a "<name>_leg" clip as extraAsset. Skip(1) leaves two entries, for kinder_smokey
        // and kinder_puma.
        costume.costumeData = Costumes.Skip(1).Select(n => new CostumeData
            { costumeObject = Art.MeshClip(n, player.transform, false), extraAsset = Art.MeshClip(n + "_leg", player.transform, false) }).ToArray();
        // At a 0.1 interval over 2 seconds, the blinking spans 20 intervals.
        player.GetComponent<Blinking>().Set("duration", 2f).Set("interval", 0.1f);
        var score = player.GetComponent<PlayerScore>();
        score.scoreText = scoreText;
        score.starMask = starMask.gameObject;
        score.ticketContainer = (RectTransform)tickets.transform;
        score.starContainer = (RectTransform)stars.transform;

        // The whip: its arm per costume (played once), its top, the rope mask, the meter over the player's head
        var dirt = Dirt();
        // The whip starts at (550, -520), 80 above the player's start at (550, -600).
        var whip = Art.Add<WhipMeter>("WhipMeter", null, 550, -520);
        whip.whipSpeed = 3000; whip.maxSize = 1200; whip.period = 1;
        // Each costume's arm clip under the whip plays once rather than looping.
        foreach (var n in Costumes) Art.MeshClip(n, whip.transform, false).GetComponent<GAFBakedMovieClip>().settings.wrapMode = GAFInternal.Core.GAFWrapMode.Once;
        whip.whipObject = Art.Obj("WhipObject", whip.transform, 0, 200);
        whip.whipTop = Art.Obj("WhipTop", whip.whipObject.transform, 0, 0, typeof(GAFMovieClip));
        whip.whipMask = Art.Obj("WhipMask", whip.transform, 0, 0, typeof(SpriteRenderer));
        whip.whipMask.GetComponent<SpriteRenderer>().sprite = Art.Sprite("whip_rope", 20, 102);
        // The UI meter is created with zero height.
        whip.uiMeter = (RectTransform)Art.Image("WhipMeterUI", canvas, 0, 0, 75, 0).transform;
        whip.dirtParticlePrefab = dirt;
        whip.Set("powerClip", Art.Sound("whip_power", 1f));

        var boost = Art.Obj("BoostParticles", typeof(ParticleSystem), typeof(BoostParticles));
        // The boost particles start inactive; only the controller gets a reference to them.
        boost.SetActive(false);

        var pc = player.GetComponent<PlayerController>();
        pc.whipMeter = whip;
        pc.dirtParticlePrefab = dirt.GetComponent<DirtParticles>();
        pc.boostParticles = boost.GetComponent<BoostParticles>();
        pc.landVoiceOver = Art.Sounds("ame_land", 2, 0.6f);
        pc.Set("jumpForce", 1500f).Set("gravity", -2000f).Set("maxSlidingSpeed", 600f).Set("upwardsDampning", 0.5f).Set("whipSlideSpeed", 0.5f)
            .Set("actionVoiceOver", Art.Sounds("ame_action", 2, 0.6f)).Set("fallVoiceOver", Art.Sounds("ame_fall", 2, 0.6f));
        // Each clip field is loaded from its name minus "Clip": damageClip loads "kinder_damage",
        // and boostLoopClip loads "kinder_boostLoop". Slide and boostLoop get 3 as the second
        // argument; all others get 0.5.
        foreach (var c in new[] { "damageClip", "jumpClip", "landClip", "slideClip", "whipClip", "boostStartClip", "boostLoopClip", "boostEndClip", "fallOutClip" })
            pc.Set(c, Art.Sound("kinder_" + c.Replace("Clip", ""), c.StartsWith("slide") || c.StartsWith("boostLoop") ? 3f : 0.5f));
        var anim = player.GetComponent<PlayerAnimation>();
        anim.kinderLeg = Art.MeshClip("kinder_amethyst_leg", player.transform);
        anim.whipmeter = whip;

        // The ledge Amethyst starts on (in the scene, not a pattern: the spawner may pick any pattern again later)
        var ledge = Wall("StartLedge", 300, 100);
        // The 300x100 ledge centred at (450, -730) spans x 300..600, touching the right wall's
        // inner face at 700 - 100 = 600. Its top is at -730 + 50 = -680, which is exactly where
        // the player's 160-tall collider ends: -600 - 80.
        ledge.transform.position = new Vector3(450, -730);

        // The spawner and its patterns
        var spawner = Art.Add<KindergartenClimber.Spawner>("Spawner");
        var prefabs = Prefabs();
        // Pattern entries name objects by these prefab names ("Wall", "Ticket", "ChaserEnemy",
        // ...).
        spawner.spawnPatternGameObjects.AddRange(prefabs);
        foreach (var p in Patterns)
            GameScene.AddPattern(spawner, p.name, p.delay, new[] { ("Wall", -700f, 0f), ("Wall", 700f, 0f) }.Concat(p.objs).ToArray());
        // patternHeight 2048 equals the wall height, so the walls of consecutive patterns meet end
        // to end.
        spawner.Set("firstPattern", "Start").Set("patternHeight", 2048f).Set("spawnMargin", 512f).Set("startOffset", 0f);

        // Tap to start / Ready? / GO!
        var cd = GameScene.Countdown(canvas, 200, "Tap to start", 400, 80);

        // The first-run tutorial: five captions
        var tutorial = Art.Add<KindergartenClimber.Tutorial>("Tutorial");
        tutorial.player = pc;
        tutorial.disable = false;
        tutorial.totalSteps = 5;
        // The five texts become captions TutorialStep0..TutorialStep4, one per step, matching
        // totalSteps = 5.
        tutorial.stepUI = new[] { "Tap to jump to the other wall!", "Climb as high as you can!", "Hold, then let go to whip up!",
            "Grab stars to fill the meter and blast off!", "Watch out for the monsters!" }
            .Select((t, i) => GameScene.Caption(canvas, "TutorialStep" + i, t, -700, 150)).ToArray();

        var pause = GameScene.PausePanel(canvas, gm, true);

        gm.player = pc;
        gm.playerObject = player;
        gm.countdownText = cd;
        gm.pausePanel = pause;
        gm.tutorial = tutorial;
        gm.gameOverPanel = Cabinets.GameOverPanel(canvas).gameObject;
        gm.Set("music", Art.Sound("kinder_loop", 90f)).Set("musicIntro", Art.Sound("kinder_intro", 4f));
        gmObj.GetComponent<TrophyActivator>().player = pc;
    }

    /// <summary>
    /// Builds every object the patterns can spawn and returns them as prefabs. The pickups and the
    /// enemies are built first, because RandomCollectable and the hit-sound loop refer to them.
    /// </summary>
    static GameObject[] Prefabs()
    {
        var ticket = Pickup("Ticket", typeof(Ticket));
        var sparkle = Art.Obj("TicketSparkle", typeof(ParticleSystem), typeof(ParticleSystemRemover));
        // MainModule is a struct, but Unity applies its property writes to the system. The sparkle
        // is a one-shot burst of 0.5 seconds.
        var m = sparkle.GetComponent<ParticleSystem>().main; m.loop = false; m.duration = 0.5f; m.startLifetime = 0.5f;
        ticket.GetComponent<Ticket>().Set("onPickupClip", Art.Sound("ticket")).Set("onPickupVoiceOver", Art.Sound("ame_ticket"))
            .Set("pickupParticleSystem", Art.Prefab(sparkle));
        var star = Pickup("Star", typeof(Star));
        star.GetComponent<Star>().Set("onPickupClip", Art.Sound("star"));
        var random = Art.Obj("RandomCollectable", typeof(RandomCollectable));
        // RandomCollectable chooses between the ticket and the star. The offsets list gets one
        // zero entry per spawnable, so both lists stay the same length.
        random.GetComponent<RandomCollectable>().spawnables.AddRange(new[] { ticket, star });
        random.GetComponent<RandomCollectable>().offsets.AddRange(new[] { Vector2.zero, Vector2.zero });

        var chomper = Foe("ChaserEnemy", 100, 100, "kinder_chomper");
        chomper.GetComponent<ChaserEnemy>().Set("jumpClip", Art.Sound("chomper_jump"));
        var worm = Foe("ClimberEnemy", 100, 200, "kinder_worm");
        var bat = Foe("FlyerEnemy", 150, 100, "kinder_bat");
        // Only the bat gets its own body, kinematic and without gravity, like the player's.
        bat.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        bat.GetComponent<Rigidbody2D>().gravityScale = 0;
        bat.GetComponent<FlyerEnemy>().Set("flyClip", Art.Sound("bat_fly", 2f));
        // The zapper is 1200 wide, spanning -600..600, the full shaft. Its ends at ±560 sit just
        // inside the shaft edges.
        var zapper = Foe("ShockEnemy", 1200, 60, null, typeof(ParticleSystem));
        var shock = zapper.GetComponent<ShockEnemy>();
        shock.beam = Art.Obj("Beam", zapper.transform, 0, 0, typeof(SpriteRenderer));
        shock.zapLeft = Art.MeshClip("ZapLeft", zapper.transform).GetComponent<GAFBakedMovieClip>();
        shock.zapRight = Art.MeshClip("ZapRight", zapper.transform).GetComponent<GAFBakedMovieClip>();
        shock.zapLeft.transform.localPosition = new Vector3(-560, 0); shock.zapRight.transform.localPosition = new Vector3(560, 0);
        shock.Set("zapClip", Art.Sound("zap", 1f));
        var spike = Foe("SpikeEnemy", 100, 100, null);
        // Moss is a tall, narrow 80x400 trigger, tagged "Oil" rather than with an enemy tag.
        var moss = Pickup("Moss", typeof(Moss), 80, 400);
        moss.tag = "Oil";
        var shield = Pickup("ShieldPowerUp", typeof(ShieldPowerUp));
        // Hit sounds are named after the object, for example "ChaserEnemy_hit".
        foreach (var e in new[] { chomper, worm, bat, zapper, spike }) e.GetComponent<Enemy>().Set("onDamageClip", Art.Sound(e.name + "_hit"));
        // There are two wall sizes: the full 200x2048 side wall, and the 600-tall GlueWall used by
        // the "Moss" pattern.
        return new[] { Wall("Wall", 200, 2048), Wall("GlueWall", 200, 600),
            ticket, star, random, moss, shield, chomper, worm, bat, zapper, spike }.Select(Art.Prefab).ToArray();
    }

    // A wall piece: layer KinderWalls, tag Ground, solid box; a plain Entity so that it scrolls.
    static GameObject Wall(string name, float w, float h)
    {
        // The sprite is requested at the collider's size, cast to int.
        var go = Art.Obj(name, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Entity));
        go.layer = LayerMask.NameToLayer("KinderWalls");
        go.tag = "Ground";
        go.GetComponent<BoxCollider2D>().size = new Vector2(w, h);
        go.GetComponent<SpriteRenderer>().sprite = Art.Sprite(name, (int)w, (int)h);
        return go;
    }

    /// <summary>
    /// Pickups are trigger boxes, 100x100 unless the caller overrides the size. Moss passes 80x400.
    /// </summary>
    static GameObject Pickup(string name, Type entity, float w = 100, float h = 100)
    {
        var go = Art.Obj(name, typeof(SpriteRenderer), typeof(BoxCollider2D), entity, typeof(CollectibleFlying));
        go.GetComponent<SpriteRenderer>().sprite = Art.Sprite(name);
        go.GetComponent<BoxCollider2D>().size = new Vector2(w, h);
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        return go;
    }

    // An enemy: tag "Bad", trigger box, its Entity class named `name`; `clip`: an AnimationLayer with a GAF child.
    static GameObject Foe(string name, float w, float h, string clip, params Type[] more)
    {
        // The name must match a class in the KindergartenClimber namespace of Enemy's assembly.
        // For example, "ChaserEnemy" resolves to KindergartenClimber.ChaserEnemy.
        var type = typeof(Enemy).Assembly.GetType("KindergartenClimber." + name);
        // Extra component types are appended after the collider and the entity type. The zapper
        // uses this for its ParticleSystem.
        var go = Art.Obj(name, new[] { typeof(BoxCollider2D), type }.Concat(more).ToArray());
        go.tag = "Bad";
        go.GetComponent<BoxCollider2D>().size = new Vector2(w, h);
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        // With a clip, the AnimationLayer is added before the mesh clip child. Without one, a
        // plain sprite named after the enemy is used.
        if (clip != null) { go.AddComponent<AnimationLayer>(); Art.MeshClip(clip, go.transform); }
        else go.AddComponent<SpriteRenderer>().sprite = Art.Sprite(name);
        return go;
    }

    static GameObject Dirt()
    {
        var go = Art.Obj("DirtParticles", typeof(ParticleSystem), typeof(DirtParticles));
        var main = go.GetComponent<ParticleSystem>().main;
        // Plays on awake, so each spawned copy emits a single 0.3-second burst whose particles
        // live 0.5 seconds.
        main.loop = false; main.playOnAwake = true; main.duration = 0.3f; main.startLifetime = 0.5f;
        return Art.Prefab(go);
    }
}
