using System.Linq;
using GAF.Core;
using GAFInternal.Core;
using UnityEngine;
using UnityEngine.UI;
using MeepMorpMaster;

// MeepMorpMaster (portrait, camera size 1024: world units are the 1536x2048 design pixels). Peridot walks along the
// bottom with her basket; junk ("Good") and garbage ("Bad") fall from above the map; oil cans fall under gravity and
// break into puddles on the ground trigger. Tapping the basket (or filling it) turns the stack into a meep morp.
public static class MeepMorpMasterScene
{
    [Scene("MeepMorpMaster")]
    public static void Build()
    {
        // GameManager first: its Awake sets the instance that the Spawner's and the falling objects' Awake read,
        // and its Start (trophies: costumes) runs before PlayerInput.Start looks the costume up
        var gmObj = Art.Obj("GameManager", typeof(MeepMorpMaster.GameManager), typeof(MeepMorpMaster.TrophyActivator));
        var gm = gmObj.GetComponent<MeepMorpMaster.GameManager>();
        var trophies = gmObj.GetComponent<MeepMorpMaster.TrophyActivator>();
        Art.Obj("ObjectPool", typeof(ObjectPool));
        var canvas = GameScene.Begin(true, false).canvas;
        Art.Obj("Background", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Art.Sprite("mm_background", 1536, 2048);
        var ground = Art.Obj("Ground", null, 0, -1000);
        ground.tag = "Ground";
        GameScene.TriggerBox(ground, 3000, 100, false);

        // Peridot: costumes (children named after them, each with a "body" and a "face" clip), the basket
        var player = Art.Obj("Player", null, 0, -780, typeof(PlayerCostume), typeof(PlayerHealth), typeof(MeepMorpMaster.PlayerScore),
            typeof(MeepMorpMaster.PlayerInput));
        player.tag = "Player";
        GameScene.TriggerBox(player, 120, 200, true);
        var costume = player.GetComponent<PlayerCostume>();
        costume.defaultCostume = Costume("mm_peridot", player.transform);
        costume.costumeData = new[] { Costume("mm_betaperidot", player.transform), Costume("mm_squaridot", player.transform) };
        costume.costumeData[0].costumeObject.SetActive(false);
        costume.costumeData[1].costumeObject.SetActive(false);
        var basket = Art.Add<BasketScript>("Basket", player.transform, -50, 150);
        basket.maxCapacity = 5; basket.bottomHeight = -40; basket.hangTime = 1f;
        basket.gameObject.AddComponent<SpriteRenderer>().sprite = Art.Sprite("mm_basket", 200, 100);
        GameScene.TriggerBox(basket.gameObject, 200, 100, true);

        var hearts = GameScene.Hearts(canvas, 3, -650, 940);
        player.GetComponent<PlayerHealth>().Set("hearts", hearts).Set("maxLives", 3).Set("maxInvincibilityTime", 1f)
            .Set("healthyHeartSprite", hearts[0].GetComponent<Image>().sprite).Set("takeDamageSound", Art.Sound("mm_hurt", 0.4f))
            .Set("takeDamageVoiceOver", new[] { Art.Sound("peridot_ow1", 0.6f), Art.Sound("peridot_ow2", 0.6f) });

        var shooting = Art.Ui("ShootingText", canvas, 0, 0, 200, 80, typeof(Text)).GetComponent<Text>();
        shooting.gameObject.SetActive(false);
        var bullet = Art.SpriteObject("GreenBullet", 40, 40, typeof(MeepMorpMaster.Bullet));
        bullet.GetComponent<MeepMorpMaster.Bullet>().speed = 2000;
        var input = player.GetComponent<MeepMorpMaster.PlayerInput>();
        input.shootingText = shooting;
        input.bulletPrefab = Art.Prefab(bullet);
        input.acc = 120; input.maxSpeed = 1200;
        input.Set("excitedLines", new[] { Art.Sound("peridot_excited1"), Art.Sound("peridot_excited2") })
            .Set("neutralLines", new[] { Art.Sound("peridot_neutral1"), Art.Sound("peridot_neutral2") }).Set("zapClip", Art.Sound("mm_zap", 0.3f));

        // HUD: score, tickets, the "+X / Meep Morp Bonus" popup
        var score = player.GetComponent<MeepMorpMaster.PlayerScore>();
        score.scoreField = Art.Text("ScoreText", canvas, "Score: 0", 0, 940);
        var tickets = Art.Ui("TicketText", canvas, 550, 940, 200, 80, typeof(TicketText)).GetComponent<TicketText>();
        tickets.text = Art.Text("TicketCount", tickets.transform, "x 0");
        tickets.img = Art.Image("TicketIcon", tickets.transform, -100, 0, 60, 60);
        score.ticketText = tickets;
        score.canvasObject = Art.Ui("ScoreTexts", canvas, 0, 0, 1536, 2048);
        var popup = Art.Ui("MeepPopup", null, 0, 0, 800, 200, typeof(CanvasGroup), typeof(ScoreText));
        popup.GetComponent<ScoreText>().scoreTextComp = Art.Text("MeepScore", popup.transform, "", 0, 40);
        popup.GetComponent<ScoreText>().timeBonusText = Art.Text("MeepBonus", popup.transform, "", 0, -60);
        score.scoreTextPrefab = Art.Prefab(popup);

        // Falling objects: junk (good), garbage (bad), the trophies' power-ups, oil cans
        var flash = Art.Material("mm_flash", "Sprites/FlashWhite");
        var poof = Particles("DisappearParticles", false);
        var hit = Particles("hitParticle", true);
        var junk = Falling<FallingObject>("Junk", "Good", new[] { "mm_junk_tv", "mm_junk_tire", "mm_junk_chair" }, 140, 110, flash, poof, hit, false);
        var garbage = Falling<FallingObject>("Garbage", "Bad", new[] { "mm_bad_banana", "mm_bad_fishbone" }, 100, 100, flash, poof, hit, true);
        var powerUp = Falling<PowerUp>("PowerUp", "Untagged", new[] { "mm_powerup_peridot", "mm_powerup_pumpkin", "mm_powerup_lapis" }, 120, 120, flash, poof, hit, false);
        powerUp.GetComponent<BoxCollider2D>().size = new Vector2(120, 120);   // PowerUp.Awake hides FallingObject.Awake, which sizes it
        powerUp.GetComponent<PowerUp>().Set("powerupClip", Art.Sound("mm_powerup", 0.5f));
        var oil = Art.SpriteObject("OilCan", 160, 100, typeof(SwipeObject));
        oil.tag = "Oil";
        GameScene.TriggerBox(oil, 160, 100, true);
        var rb = oil.GetComponent<Rigidbody2D>();
        rb.bodyType = RigidbodyType2D.Dynamic; rb.gravityScale = 50;
        Art.Clip("OilCanClip", oil.transform);
        oil.GetComponent<SwipeObject>().brokenSprite = Art.Sprite("mm_oil_puddle", 200, 60);
        oil.GetComponent<SwipeObject>().tossSprite = Art.Sprite("mm_oil_toss", 160, 100);
        oil.GetComponent<SwipeObject>().Set("breakClip", Art.Sound("mm_oil_break", 0.5f)).Set("squishClip", Art.Sound("mm_squish", 0.3f));

        var spawner = Art.Add<MeepMorpMaster.Spawner>("Spawner");
        spawner.goodObjects = new[] { junk };
        spawner.badObjects = new[] { garbage };
        spawner.powerUpObject = powerUp;
        spawner.swipeObject = Art.Prefab(oil);
        spawner.startSpawnTime = 3f;
        spawner.startFallSpeed = 500f;

        // Lapis's hands (trophy 3): a wide trigger across the middle of the screen, shown by UseTrophy3
        var lapis = Art.Obj("LapiHands", null, 0, -150, typeof(LapiHands), typeof(AnimationLayer));   // LapiHands.Update sees the end clip stop before AnimationLayer goes back to the loop
        Art.Clip("LapiHandsClip", lapis.transform);
        GameScene.TriggerBox(lapis, 1536, 150, false);
        var lapisParticles = Art.Add<ParticleSystem>("LapisParticles", lapis.transform);
        lapisParticles.gameObject.SetActive(false);
        lapis.GetComponent<LapiHands>().lapiParticles = lapisParticles;
        lapis.GetComponent<LapiHands>().Set("catchObjectClip", Art.Sound("mm_lapis_catch", 0.4f));
        lapis.SetActive(false);
        trophies.lapiHands = lapis;
        trophies.Set("pumpkinStartClip", Art.Sound("pumpkin_start", 0.9f)).Set("pumpkinLoopClip", Art.Sound("pumpkin_loop", 2f))
            .Set("pumpkinEndClip", Art.Sound("pumpkin_end", 0.5f)).Set("lapisStartClip", Art.Sound("lapis_start", 0.8f));

        // Countdown, tutorial, pause and game-over panels
        var cd = GameScene.Countdown(canvas, 100, "Tap to start", 400, 80);

        var tutorial = Art.Add<MeepMorpMaster.Tutorial>("Tutorial");
        tutorial.disable = false;
        tutorial.totalSteps = 9;
        tutorial.player = input; tutorial.basket = basket; tutorial.spawner = spawner;
        tutorial.stepUI = new[] { "Help Peridot make meep morps!", "Hold the left or right side of the screen to walk.",
            "Catch the falling junk in your basket!", "Catch one more!", "Tap the basket to turn your junk into a meep morp!",
            "Don't let garbage fall in your basket: it knocks your junk out!", "Don't let junk hit the ground: it costs a heart!",
            "Oil is slippery! Grab the oil can and fling it away!", "Great! Now make some meep morps!" }
            .Select((t, i) => GameScene.Caption(canvas, "TutorialStep" + i, t, 500)).ToArray();

        var pause = GameScene.PausePanel(canvas, gm, true, "PausedText");
        GameScene.PauseButton(canvas, gm, 650, 820);

        gm.spawner = spawner; gm.player = player; gm.playerObject = player;
        gm.gameOverClip = Art.Sound("mm_gameover", 1.5f);
        gm.countdownText = cd; gm.tutorial = tutorial; gm.pausePanel = pause;
        gm.Set("music", Art.Sound("mm_loop", 60f)).Set("musicIntro", Art.Sound("mm_intro", 4f));
        gm.gameOverPanel = Cabinets.GameOverPanel(canvas, false).gameObject;
    }

    // A costume object under the player: a "body" clip (plays each sequence once: idle, walk, damage, mmget) and a
    // looping "face" clip; its material blinks while Peridot is invincible
    static CostumeData Costume(string name, Transform player)
    {
        var go = Art.Obj(name, player);
        var body = Art.Obj("body", go.transform, 0, 0, typeof(GAFBakedMovieClip), typeof(MeshRenderer));
        var clip = body.GetComponent<GAFBakedMovieClip>();
        clip.settings.targetFPS = 12; clip.settings.wrapMode = GAFWrapMode.Once;
        var material = Art.Material(name + "_body", "BlinkWhite");
        body.GetComponent<MeshRenderer>().sharedMaterial = material;
        Art.Obj("face", go.transform, 0, 60, typeof(GAFBakedMovieClip)).GetComponent<GAFBakedMovieClip>().settings.targetFPS = 12;
        return new CostumeData { costumeObject = go, material = material };
    }

    // A falling object prefab (FallingObject or PowerUp): random sprites (each with a glow twin), stack offsets,
    // a trigger collider (a circle or a box; Awake sizes it to the sprite) and a kinematic body.
    static GameObject Falling<T>(string name, string tag, string[] sprites, int w, int h, Material flash, GameObject poof, GameObject hit, bool circle) where T : FallingObject
    {
        var go = Art.Obj(name, typeof(SpriteRenderer));
        go.tag = tag;
        if (circle) go.AddComponent<CircleCollider2D>().isTrigger = true;
        else go.AddComponent<BoxCollider2D>().isTrigger = true;
        var rb = go.AddComponent<Rigidbody2D>();
        rb.bodyType = RigidbodyType2D.Kinematic; rb.gravityScale = 0;
        var f = go.AddComponent<T>();
        f.spriteArray = sprites.Select(s => Art.Sprite(s, w, h)).ToList();
        f.glowSpriteArray = sprites.Select(s => Art.Sprite(s + "_glow", w, h)).ToList();
        f.bottomOffsets = sprites.Select(s => h / 2f).ToList();
        f.topOffsets = sprites.Select(s => h / 2f).ToList();
        f.androidMaterial = flash; f.normalMaterial = flash;
        f.disappearParticles = poof; f.hitGroundParticle = hit;
        go.GetComponent<SpriteRenderer>().sprite = f.spriteArray[0];
        return Art.Prefab(go);
    }

    // A particle burst prefab: `onAwake` plays a short burst when spawned; else it only shows what Emit makes.
    static GameObject Particles(string name, bool onAwake)
    {
        var ps = Art.Add<ParticleSystem>(name);
        var main = ps.main;
        main.loop = false; main.playOnAwake = onAwake; main.duration = 0.5f; main.startLifetime = 0.5f;
        return Art.Prefab(ps.gameObject);
    }
}
