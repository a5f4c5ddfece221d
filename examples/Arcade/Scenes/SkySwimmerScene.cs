/*
 * Builds the SkySwimmer level in one pass. It creates the GameManager, the camera and the parallax
 * layers, then the player with costumes, health and input, the HUD, the map borders, the spawner
 * with its enemy and pickup prefabs and named patterns, the trophy wave, and the countdown,
 * tutorial and pause panels. Most parts are set up by field assignment or chained Set calls, and
 * the last block hands the player, input and panels to the GameManager. Helper methods make the
 * repeated pieces: parallax quads, GAF clips at 24 fps, enemy prefabs and pickup prefabs.
 */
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
        // The map's speed and its 1.5 scale are set here; the music loop and its intro go in
        // through chained Set calls.
        gm.mapSpeed = 500; gm.mapScale = 1.5f; gm.gameOverClip = Art.Sound("sky_gameover");
        gm.Set("music", Art.Sound("sky_loop", 60f)).Set("musicIntro", Art.Sound("sky_intro", 4f));

        // The camera is created with a CameraFollower, whose target is set to the player once the
        // player exists.
        var (cam, canvas) = GameScene.Begin(false, false, typeof(CameraFollower));
        // The sky layer scrolls at 0.05 on one axis and the clouds at 0.15 on both; the sky sits
        // at z 30 and the clouds at z 20.
        Parallax("SkyBackground", 0.05f, false, 30);
        Parallax("SkyClouds", 0.15f, true, 20);

        // Lapis: costumes (GAF clips) as children, a trigger box with a kinematic body
        var player = Art.Obj("Player", null, -600, 0, typeof(AnimationLayer), typeof(PlayerCostume), typeof(PlayerHealth),
            typeof(SkySwimmer.PlayerScore), typeof(SkySwimmer.PlayerInput));
        GameScene.TriggerBox(player, 160, 120, true);
        var costume = player.GetComponent<PlayerCostume>();
        // The sky_lapis clip is the default costume and the sky_baseball and sky_waterdup clips
        // are the alternates; all are parented to the player and built by Clip at 24 fps.
        costume.defaultCostume = GameScene.BlinkCostume(Clip("sky_lapis", player.transform), true);
        costume.costumeData = new[] { GameScene.BlinkCostume(Clip("sky_baseball", player.transform)), GameScene.BlinkCostume(Clip("sky_waterdup", player.transform)) };
        var input = player.GetComponent<SkySwimmer.PlayerInput>();
        input.speed = 350;
        input.Set("pickupLines", new[] { Art.Sound("lapis_pickup1"), Art.Sound("lapis_pickup2") });
        input.enabled = false;   // GameManager.CountdownOver switches it on
        cam.GetComponent<CameraFollower>().Set("target", player.transform);

        // HUD: hearts (the 4th is Mirror Gem's, its image off), distance, tickets, pause button
        var hearts = GameScene.Hearts(canvas, 4, -950, 680);
        // Four hearts are made but maxLives is 3; the fourth heart's Image is off, and that same
        // Image goes to the TrophyActivator as newHeart further down.
        hearts[3].GetComponent<Image>().enabled = false;
        player.GetComponent<PlayerHealth>().Set("hearts", hearts).Set("maxLives", 3).Set("maxInvincibilityTime", 1.5f)
            .Set("takeDamageSound", Art.Sound("lapis_hurt")).Set("takeDamageVoiceOver", new[] { Art.Sound("lapis_ow", 0.5f) });
        var score = player.GetComponent<SkySwimmer.PlayerScore>();
        score.scoreText = Art.Text("DistanceText", canvas, "Distance: 0", 0, 680);
        var tickets = Art.Ui("TicketContainer", canvas, 850, 680, 200, 100, typeof(TicketText)).GetComponent<TicketText>();
        tickets.text = Art.Text("TicketCount", tickets.transform, "x 0");
        tickets.img = Art.Image("TicketIcon", tickets.transform, -100, 0, 80, 80);
        score.ticketContainer = (RectTransform)tickets.transform;
        GameScene.PauseButton(canvas, gm, 950, 560);

        // The top and bottom borders (MapBoundsEntity.Start moves them to the map's edges)
        GameScene.TriggerBox(Art.Obj("TopBorder", null, 0, 100, typeof(MapBoundsEntity)), 4000, 120, false);
        GameScene.TriggerBox(Art.Obj("BottomBorder", null, 0, -100, typeof(MapBoundsEntity)), 4000, 120, false);

        // Spawner: clouds, leaves and the patterns of enemies and pickups
        var spawner = Art.Add<Spawner>("Spawner");
        var cloud = Art.Obj("Cloud", typeof(SpriteRenderer), typeof(Cloud));
        // Two cloud sprites, 600x300 and 300x150, are handed to each Cloud.
        cloud.GetComponent<Cloud>().spriteArray = new[] { Art.Sprite("cloud_big", 600, 300), Art.Sprite("cloud_small", 300, 150) };
        spawner.cloudPrefab = Art.Prefab(cloud);
        var leaf = Art.Obj("Leaf", typeof(AnimationLayer), typeof(GAFBakedMovieClip), typeof(Leaf));
        spawner.leafPrefab = Art.Prefab(leaf);

        // The close-call text is a UI object with no parent; made into a prefab, it is handed to
        // every enemy as its textPrefab.
        var text = Art.Ui("CloseCallText", null, 0, 0, 600, 100, typeof(TextMeshProUGUI), typeof(CanvasGroup), typeof(FloatingText));
        text.GetComponent<FloatingText>().closeCallClips = new[] { Art.Sound("closecall1"), Art.Sound("closecall2") };
        var closeCall = Art.Prefab(text);
        var particles = Art.Prefab(Art.Obj("PickupParticles", typeof(ParticleSystem)));
        // The ticket, Malachite and Hydrokenesis pickups share the one particle prefab and each
        // gets a sound named after it, for example CollectibleTicket_pickup; only the ticket also
        // gets CollectibleFlying.
        var ticket = Pickup<CollectibleTicket>("CollectibleTicket", particles);
        ticket.AddComponent<CollectibleFlying>();
        var collectible = Art.Obj("RandomCollectible", typeof(RandomCollectible)).GetComponent<RandomCollectible>();
        collectible.spawnables.AddRange(new[] { ticket, Pickup<MalachitePowerUp>("MalachitePowerUp", particles), Pickup<HydrokenesisPowerUp>("HydrokenesisPowerUp", particles) });
        // Three offsets for the three spawnables, each Vector2.zero.
        collectible.offsets.AddRange(new[] { Vector2.zero, Vector2.zero, Vector2.zero });
        // Heart passes null particles, so Pickup sets neither pickupSound nor pickupParticles; its
        // own pickupClip is set on the next line instead.
        var heart = Pickup<Heart>("Heart", null);
        heart.GetComponent<Heart>().pickupClip = Art.Sound("heart_pickup");
        // Every entry must be a GameObject; the Enemy helper returns the component, so each enemy
        // entry ends with .gameObject, and the drone and boot take their Set calls first. The
        // names used in the patterns below are the names these objects were created with.
        spawner.spawnPatternGameObjects.AddRange(new[] {
            Enemy<Bird>("Bird", closeCall, 150, 100).gameObject, Enemy<BalloonKnife>("BalloonKnife", closeCall, 120, 200).gameObject,
            Enemy<HoveringDrone>("HoveringDrone", closeCall, 150, 120).Set("speed", 2f).Set("amplitude", 150f).Set("clip", Art.Sound("drone_hum")).gameObject,
            Enemy<ThrownBoot>("ThrownBoot", closeCall, 100, 100).Set("startSpeedY", 700f).Set("gravity", 600f).gameObject,
            Art.Prefab(collectible.gameObject), heart });
        // Spawn patterns: objects at (x, y); x from the right edge of the map, y in world units
        GameScene.AddPattern(spawner, "birds", 0, ("Bird", 0, 300), ("RandomCollectible", 300, -200), ("Bird", 600, -400));
        GameScene.AddPattern(spawner, "tickets", 0, ("Heart", 0, 0), ("RandomCollectible", 200, 300), ("RandomCollectible", 400, 300), ("BalloonKnife", 600, -300));
        GameScene.AddPattern(spawner, "drones", 0, ("HoveringDrone", 0, 400), ("RandomCollectible", 300, 0), ("HoveringDrone", 600, -400));
        GameScene.AddPattern(spawner, "boots", 15, ("ThrownBoot", 0, -700), ("RandomCollectible", 300, 200), ("ThrownBoot", 500, -700));
        GameScene.AddPattern(spawner, "mixed", 30, ("Bird", 0, 0), ("BalloonKnife", 300, 500), ("HoveringDrone", 600, -500), ("RandomCollectible", 700, 0), ("Bird", 900, 300));

        // Trophy 1's heart and trophy 3's wave of water
        var wave = Art.Obj("MegaWave", typeof(AnimationLayer), typeof(HydrokinesisWave));
        // The sky_hydrohand clip is a child of the wave, which gets a 600x1600 trigger box
        // covering most of the map's 2304-unit height.
        Clip("sky_hydrohand", wave.transform);
        GameScene.TriggerBox(wave, 600, 1600, true);
        wave.GetComponent<HydrokinesisWave>().speed = 270;   // crosses the screen in about 6 s
        wave.GetComponent<HydrokinesisWave>().sound = Art.Sound("hydro_wave", 2f);
        trophies.Set("newHeart", hearts[3].GetComponent<Image>()).Set("megaWave", Art.Prefab(wave));

        // Countdown, tutorial, pause and game-over panels
        var cd = GameScene.Countdown(canvas, 100, "Tap to start", 400, 80);

        var tutorial = Art.Add<SkySwimmer.Tutorial>("Tutorial");
        tutorial.disable = false;
        tutorial.totalSteps = 3;
        tutorial.stepUI = new[] { GameScene.Caption(canvas, "TutorialTap", "Tap to swim up or down!", 400),
            GameScene.Caption(canvas, "TutorialDodge", "Dodge the birds, drones and boots!", 400), GameScene.Caption(canvas, "TutorialCollect", "Grab tickets and hearts!", 400) };

        var pause = GameScene.PausePanel(canvas, gm, false, "PausedText");

        gm.player = input; gm.playerObject = player; gm.countdownText = cd; gm.pausePanel = pause; gm.tutorial = tutorial;
        gm.gameOverPanel = Cabinets.GameOverPanel(canvas, false).gameObject;
    }

    // A looping background quad whose material's texture offset scrolls
    static void Parallax(string name, float speed, bool bothAxis, float z)
    {
        // The quad fills 2048x1536 at depth z. The material is named after the layer in lower
        // case, so SkyBackground gives skybackground, and it gets a blank 2048x1536 texture.
        // LoopingParallaxing receives that same material to scroll.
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
        var clip = Art.Clip(name, parent);
        // Every clip built through this helper plays at 24 fps.
        clip.GetComponent<GAFBakedMovieClip>().settings.targetFPS = 24;
        return clip;
    }

    // An enemy prefab: AnimationLayer with its GAF clip child (sequences <clip>_idle / _death), trigger box
    static T Enemy<T>(string name, GameObject closeCall, float w, float h) where T : SkySwimmer.Enemy
    {
        var go = Art.Obj(name, typeof(AnimationLayer));
        // The clip name is sky_ plus the lowercase enemy name, so HoveringDrone gives
        // sky_hoveringdrone.
        Clip("sky_" + name.ToLowerInvariant(), go.transform);
        GameScene.TriggerBox(go, w, h, false);
        var e = go.AddComponent<T>();
        e.Set("textPrefab", closeCall);
        Art.Prefab(go);
        // Returns the component rather than the object so that callers can chain Set on it.
        return e;
    }

    static GameObject Pickup<T>(string name, GameObject particles) where T : Entity
    {
        // Every pickup is a 100x100 sprite with a matching 100x100 trigger box.
        var go = Art.SpriteObject(name, 100, 100);
        GameScene.TriggerBox(go, 100, 100, false);
        var p = go.AddComponent<T>();
        if (particles != null) p.Set("pickupSound", Art.Sound(name + "_pickup", 0.5f)).Set("pickupParticles", particles);
        return Art.Prefab(go);
    }
}
