using System;
using GAF.Core;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SkySwimmer;

// SkySwimmer (landscape, x ±1024; the map's y is ±768 scaled by mapScale 1.5, so ±1152): Lapis swims at x -600,
// a tap turns her up or down; the sky scrolls from the right. The camera follows her y, clamped to the map.
public static class SkySwimmerScene
{
    [Scene("SkySwimmer")]
    public static void Build()
    {
        // GameManager first: its Start scales the map before the borders place themselves
        var gmObj = Art.Obj("GameManager", typeof(SkySwimmer.GameManager), typeof(SkySwimmer.TrophyActivator), typeof(ObjectPool));
        var gm = gmObj.GetComponent<SkySwimmer.GameManager>();
        var trophies = gmObj.GetComponent<SkySwimmer.TrophyActivator>();
        gm.mapSpeed = 500; gm.mapScale = 1.5f; gm.gameOverClip = Art.Sound("sky_gameover");
        gm.Set("music", Art.Sound("sky_loop", 60f)).Set("musicIntro", Art.Sound("sky_intro", 4f));

        var cam = Art.Camera(768f, typeof(ScreenShake), typeof(CameraFollower));
        var canvas = Art.Canvas().transform;
        Parallax("SkyBackground", 0.05f, false, 30);
        Parallax("SkyClouds", 0.15f, true, 20);

        // Lapis: costumes (GAF clips) as children, a trigger box with a kinematic body
        var player = Art.Obj("Player", null, -600, 0, typeof(AnimationLayer), typeof(PlayerCostume), typeof(PlayerHealth),
            typeof(SkySwimmer.PlayerScore), typeof(SkySwimmer.PlayerInput));
        Box(player, 160, 120, true);
        var costume = player.GetComponent<PlayerCostume>();
        costume.defaultCostume = new CostumeData { costumeObject = Clip("sky_lapis", player.transform), material = Art.Material("sky_lapis", "BlinkWhite") };
        costume.costumeData = new[] { Costume("sky_baseball", player.transform), Costume("sky_waterdup", player.transform) };
        var input = player.GetComponent<SkySwimmer.PlayerInput>();
        input.speed = 350;
        input.Set("pickupLines", new[] { Art.Sound("lapis_pickup1"), Art.Sound("lapis_pickup2") });
        input.enabled = false;   // GameManager.CountdownOver switches it on
        cam.GetComponent<CameraFollower>().Set("target", player.transform);

        // HUD: hearts (the 4th is Mirror Gem's, its image off), distance, tickets, pause button
        var hearts = new GameObject[4];
        for (int i = 0; i < 4; i++) hearts[i] = Art.Image("Heart" + i, canvas, -950 + i * 110, 680, 100, 100).gameObject;
        hearts[3].GetComponent<Image>().enabled = false;
        player.GetComponent<PlayerHealth>().Set("hearts", hearts).Set("maxLives", 3).Set("maxInvincibilityTime", 1.5f)
            .Set("takeDamageSound", Art.Sound("lapis_hurt")).Set("takeDamageVoiceOver", new[] { Art.Sound("lapis_ow", 0.5f) });
        var score = player.GetComponent<SkySwimmer.PlayerScore>();
        score.scoreText = Art.Text("DistanceText", canvas, "Distance: 0", 0, 680);
        var tickets = Art.Ui("TicketContainer", canvas, 850, 680, 200, 100, typeof(TicketText)).GetComponent<TicketText>();
        tickets.text = Art.Text("TicketCount", tickets.transform, "x 0");
        tickets.img = Art.Image("TicketIcon", tickets.transform, -100, 0, 80, 80);
        score.ticketContainer = (RectTransform)tickets.transform;
        Art.Button("PauseButton", canvas, () => gm.Pause(true), 950, 560, "II");

        // The top and bottom borders (MapBoundsEntity.Start moves them to the map's edges)
        Box(Art.Obj("TopBorder", null, 0, 100, typeof(MapBoundsEntity)), 4000, 120, false);
        Box(Art.Obj("BottomBorder", null, 0, -100, typeof(MapBoundsEntity)), 4000, 120, false);

        // Spawner: clouds, leaves and the patterns of enemies and pickups
        var spawner = Art.Add<Spawner>("Spawner");
        var cloud = Art.Obj("Cloud", typeof(SpriteRenderer), typeof(Cloud));
        cloud.GetComponent<Cloud>().spriteArray = new[] { Art.Sprite("cloud_big", 600, 300), Art.Sprite("cloud_small", 300, 150) };
        spawner.cloudPrefab = Art.Prefab(cloud);
        var leaf = Art.Obj("Leaf", typeof(AnimationLayer), typeof(GAFBakedMovieClip), typeof(Leaf));
        spawner.leafPrefab = Art.Prefab(leaf);

        var text = Art.Ui("CloseCallText", null, 0, 0, 600, 100, typeof(TextMeshProUGUI), typeof(CanvasGroup), typeof(FloatingText));
        text.GetComponent<FloatingText>().closeCallClips = new[] { Art.Sound("closecall1"), Art.Sound("closecall2") };
        var closeCall = Art.Prefab(text);
        var particles = Art.Prefab(Art.Obj("PickupParticles", typeof(ParticleSystem)));
        var ticket = Pickup<CollectibleTicket>("CollectibleTicket", particles);
        ticket.AddComponent<CollectibleFlying>();
        var collectible = Art.Obj("RandomCollectible", typeof(RandomCollectible)).GetComponent<RandomCollectible>();
        collectible.spawnables.AddRange(new[] { ticket, Pickup<MalachitePowerUp>("MalachitePowerUp", particles), Pickup<HydrokenesisPowerUp>("HydrokenesisPowerUp", particles) });
        collectible.offsets.AddRange(new[] { Vector2.zero, Vector2.zero, Vector2.zero });
        var heart = Pickup<Heart>("Heart", null);
        heart.GetComponent<Heart>().pickupClip = Art.Sound("heart_pickup");
        spawner.spawnPatternGameObjects.AddRange(new[] {
            Enemy<Bird>("Bird", closeCall, 150, 100).gameObject, Enemy<BalloonKnife>("BalloonKnife", closeCall, 120, 200).gameObject,
            Enemy<HoveringDrone>("HoveringDrone", closeCall, 150, 120).Set("speed", 2f).Set("amplitude", 150f).Set("clip", Art.Sound("drone_hum")).gameObject,
            Enemy<ThrownBoot>("ThrownBoot", closeCall, 100, 100).Set("startSpeedY", 700f).Set("gravity", 600f).gameObject,
            Art.Prefab(collectible.gameObject), heart });
        Pattern(spawner, "birds", 0, ("Bird", 0, 300), ("RandomCollectible", 300, -200), ("Bird", 600, -400));
        Pattern(spawner, "tickets", 0, ("Heart", 0, 0), ("RandomCollectible", 200, 300), ("RandomCollectible", 400, 300), ("BalloonKnife", 600, -300));
        Pattern(spawner, "drones", 0, ("HoveringDrone", 0, 400), ("RandomCollectible", 300, 0), ("HoveringDrone", 600, -400));
        Pattern(spawner, "boots", 15, ("ThrownBoot", 0, -700), ("RandomCollectible", 300, 200), ("ThrownBoot", 500, -700));
        Pattern(spawner, "mixed", 30, ("Bird", 0, 0), ("BalloonKnife", 300, 500), ("HoveringDrone", 600, -500), ("RandomCollectible", 700, 0), ("Bird", 900, 300));

        // Trophy 1's heart and trophy 3's wave of water
        var wave = Art.Obj("MegaWave", typeof(AnimationLayer), typeof(HydrokinesisWave));
        Clip("sky_hydrohand", wave.transform);
        Box(wave, 600, 1600, true);
        wave.GetComponent<HydrokinesisWave>().speed = 270;   // crosses the screen in about 6 s
        wave.GetComponent<HydrokinesisWave>().sound = Art.Sound("hydro_wave", 2f);
        trophies.Set("newHeart", hearts[3].GetComponent<Image>()).Set("megaWave", Art.Prefab(wave));

        // Countdown, tutorial, pause and game-over panels
        var countdown = Art.Text("CountdownText", canvas, "Tap to start", 0, 100);
        countdown.gameObject.AddComponent<CanvasGroup>();
        var cd = countdown.gameObject.AddComponent<CountdownText>();
        cd.readySound = Art.Sound("ready"); cd.goSound = Art.Sound("go");

        var tutorial = Art.Add<SkySwimmer.Tutorial>("Tutorial");
        tutorial.disable = false;
        tutorial.totalSteps = 3;
        tutorial.stepUI = new[] { Step(canvas, "TutorialTap", "Tap to swim up or down!"),
            Step(canvas, "TutorialDodge", "Dodge the birds, drones and boots!"), Step(canvas, "TutorialCollect", "Grab tickets and hearts!") };

        var pause = Art.Ui("PausePanel", canvas, 0, 0, 2048, 1536, typeof(Image));
        Art.Text("PausedText", pause.transform, "Paused", 0, 300);
        Art.Button("ResumeButton", pause.transform, () => gm.Resume(true), 0, 0, "Resume");
        Art.Button("QuitButton", pause.transform, () => gm.ChangeScene("GameSelectionMenu"), 0, -150, "Quit");
        pause.SetActive(false);

        gm.player = input; gm.playerObject = player; gm.countdownText = cd; gm.pausePanel = pause; gm.tutorial = tutorial;
        gm.gameOverPanel = Cabinets.GameOverPanel(canvas, false).gameObject;
    }

    // A looping background quad whose material's texture offset scrolls
    static void Parallax(string name, float speed, bool bothAxis, float z)
    {
        var go = Art.Obj(name, null, 0, 0, typeof(MeshFilter), typeof(MeshRenderer), typeof(LoopingParallaxing));
        go.transform.position = new Vector3(0, 0, z);
        go.transform.localScale = new Vector3(2048, 1536, 1);
        var mat = Art.Material(name.ToLowerInvariant(), "Unlit/Texture");
        mat.mainTexture = new Texture2D(2048, 1536);
        go.GetComponent<MeshRenderer>().sharedMaterial = mat;
        go.GetComponent<LoopingParallaxing>().Set("mat", mat).Set("speed", speed).Set("useBothAxis", bothAxis);
    }

    static GameObject Clip(string name, Transform parent)
    {
        var clip = Art.Obj(name, parent, 0, 0, typeof(GAFBakedMovieClip));
        clip.GetComponent<GAFBakedMovieClip>().settings.targetFPS = 24;
        return clip;
    }

    static CostumeData Costume(string name, Transform player)
    {
        var clip = Clip(name, player);
        clip.SetActive(false);
        return new CostumeData { costumeObject = clip, material = Art.Material(name, "BlinkWhite") };   // PlayerHealth blinks it
    }

    // A trigger box; `moves`: with a kinematic Rigidbody2D, so its trigger contacts report
    static void Box(GameObject go, float w, float h, bool moves)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.isTrigger = true;
        if (!moves) return;
        var rb = go.AddComponent<Rigidbody2D>();
        rb.bodyType = RigidbodyType2D.Kinematic;
        rb.gravityScale = 0;
    }

    // An enemy prefab: AnimationLayer with its GAF clip child (sequences <clip>_idle / _death), trigger box
    static T Enemy<T>(string name, GameObject closeCall, float w, float h) where T : SkySwimmer.Enemy
    {
        var go = Art.Obj(name, typeof(AnimationLayer));
        Clip("sky_" + name.ToLowerInvariant(), go.transform);
        Box(go, w, h, false);
        var e = go.AddComponent<T>();
        e.Set("textPrefab", closeCall);
        Art.Prefab(go);
        return e;
    }

    static GameObject Pickup<T>(string name, GameObject particles) where T : Entity
    {
        var go = Art.Obj(name, typeof(SpriteRenderer));
        go.GetComponent<SpriteRenderer>().sprite = Art.Sprite(name.ToLowerInvariant(), 100, 100);
        Box(go, 100, 100, false);
        var p = go.AddComponent<T>();
        if (particles != null) p.Set("pickupSound", Art.Sound(name + "_pickup", 0.5f)).Set("pickupParticles", particles);
        return Art.Prefab(go);
    }

    static GameObject Step(Transform canvas, string name, string text)
    {
        var go = Art.Ui(name, canvas, 0, 400, 1200, 200, typeof(CanvasGroup));
        Art.Text(name + "Text", go.transform, text);
        go.SetActive(false);
        return go;
    }

    // A spawn pattern: objects at (x, y); x from the right edge of the map, y in world units
    static void Pattern(Spawner spawner, string name, float delay, params (string name, float x, float y)[] objects)
    {
        var p = new Pattern();
        foreach (var o in objects) p.objectList.Add(new PatternObject { name = o.name, x = o.x, y = o.y });
        spawner.AddPatterns(JsonUtility.ToJson(p), name, delay);
    }
}
