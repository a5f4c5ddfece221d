/*
 * Builds the ClusterBuster scene in code, registered and loaded by Host through the Scene
 * attribute. Build makes the shared explosion prefab first, because the player's input, the rock
 * and every enemy take it. It then builds the player with health, costumes, input and forcefield,
 * the HUD and boost bar, the camera follower and two scrolling backgrounds, then the prefabs the
 * spawner places, its patterns, and the UI. The GameManager's references and the TrophyActivator's
 * player and extra heart are filled in last. The helpers below build plain entities, enemies,
 * backgrounds, captions and pattern placements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ClusterBuster;

// ClusterBuster (portrait): Steven's drill digs down while the world scrolls up. Drag sideways to steer; gems fill the
// boost bar; the forcefield button (hold, release) clears the enemies around the drill. Patterns come by distance.
public static class ClusterBusterScene
{
    [Scene("ClusterBuster")]
    public static void Build()
    {
        var (cam, canvas) = GameScene.Begin(true);   // portrait: 1536 x 2048 design pixels
        var gmObj = Art.Obj("GameManager", typeof(ClusterBuster.GameManager), typeof(ClusterBuster.TrophyActivator));
        var gm = gmObj.GetComponent<ClusterBuster.GameManager>();
        // 1600 is a little wider than the 1536-unit portrait width.
        gm.mapSizeX = 1600;

        var explosion = Explosion();
        // The drill starts 500 units above centre.
        var player = Art.Obj("Player", null, 0, 500, typeof(AnimationLayer), typeof(PlayerCostume), typeof(PlayerHealth),
            typeof(PlayerScore), typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(PlayerInput), typeof(PlayerForcefield));
        player.tag = "Player";
        player.GetComponent<BoxCollider2D>().size = new Vector2(140, 240);
        player.GetComponent<Rigidbody2D>().Set("bodyType", RigidbodyType2D.Kinematic).Set("gravityScale", 0f);
        var costume = player.GetComponent<PlayerCostume>();
        costume.defaultCostume = Costume("cluster_drill", player.transform);
        // The alternates are built inactive (false); the default costume keeps the default true.
        costume.costumeData = new[] { Costume("cluster_steven", player.transform, false), Costume("cluster_peridot", player.transform, false) };

        var input = player.GetComponent<PlayerInput>();
        input.explosionPrefab = explosion;
        input.Set("idleSound", Art.Sound("drill_start", 0.5f)).Set("idleLoopSound", Art.Sound("drill_idle_loop", 2f))
            .Set("boostSound", Art.Sound("drill_boost", 0.5f)).Set("boostEndSound", Art.Sound("drill_boost_end", 0.5f))
            .Set("boostLoopSound", Art.Sound("drill_boost_loop", 2f)).Set("deathSound", Art.Sound("drill_death"))
            .Set("speedY", 600f).Set("maxSpeed", 300f).Set("rotationDamping", 0.15f).Set("digHoleDelay", 0.1f)
            .Set("digHoleObject", Art.Prefab(Plain<Entity>("DigHole", typeof(SpriteRenderer)))).Set("shakeAmount", 40f).Set("totalShakeTime", 0.5f);
        gm.playerInput = input;

        var hearts = GameScene.Hearts(canvas, 4, -650, 930);
        // Four hearts are made, but only the first three (hearts[..3], indices 0 to 2) go to
        // PlayerHealth with maxLives 3; the fourth starts hidden and becomes the TrophyActivator's
        // extraHeart.
        var extraHeart = hearts[3];
        extraHeart.SetActive(false);
        player.GetComponent<PlayerHealth>().Set("hearts", hearts[..3]).Set("maxLives", 3).Set("maxInvincibilityTime", 1.5f)
            .Set("takeDamageSound", Art.Sound("drill_hit", 0.5f)).Set("takeDamageVoiceOver", new[] { Art.Sound("steven_ow", 0.5f) });

        // HUD: distance, enemies, boost bar (fill with its sparks).
        var score = player.GetComponent<PlayerScore>();
        score.distanceField = Art.Text("DistanceText", canvas, "Distance: 0", 450, 930);
        score.enemyField = Art.Text("EnemiesText", canvas, "Enemies: 0", 450, 850);
        var bar = Art.Ui("BoostBar", canvas, 0, 780, 800, 60, typeof(Image), typeof(BoostDurationBar)).GetComponent<BoostDurationBar>();
        // The 780x44 fill leaves 10 units of the 800x60 bar on each side and 8 above and below.
        var fill = Art.Image("BoostFill", bar.transform, 0, 0, 780, 44);
        Art.Obj("BoostSparks", fill.transform, 0, 0, typeof(ParticleSystem));
        bar.Set("fillPanel", fill.transform).Set("player", input);
        score.boostBar = bar;

        // Forcefield: the circle around the drill (its collider only gives the radius) and the hold button.
        var ff = player.GetComponent<PlayerForcefield>();
        var circle = Art.Obj("Forcefield", player.transform, 0, 0, typeof(AnimationLayer), typeof(CircleCollider2D));
        // At scale zero the forcefield starts invisible, and its collider starts disabled.
        circle.transform.localScale = Vector3.zero;
        circle.GetComponent<CircleCollider2D>().radius = 450;
        circle.GetComponent<CircleCollider2D>().enabled = false;
        Art.Clip("cluster_forcefeild", circle.transform);
        var button = Art.Button("ForcefieldButton", canvas, null, 550, -850);
        // HoldRelay depends on this 200x200 collider, since touches reach the button through it.
        button.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(200, 200);
        var hold = button.gameObject.AddComponent<HoldRelay>();
        hold.down.AddListener(ff.Holding);
        hold.up.AddListener(ff.Release);
        ff.button = button;
        ff.circle = circle.transform;
        ff.circleCollider = circle.GetComponent<CircleCollider2D>();
        ff.cooldownBar = Art.Image("ForcefieldCooldown", button.transform, 0, -120, 200, 20);
        ff.Set("damageEnemyClip", Art.Sound("ff_damage", 0.3f)).Set("forcefieldStartClip", Art.Sound("ff_start", 0.5f))
            .Set("forcefieldLoopClip", Art.Sound("ff_loop", 2f)).Set("forcefieldEndClip", Art.Sound("ff_end", 0.5f));

        // The camera follows the drill (zooming out while boosting); the two backgrounds scroll.
        cam.gameObject.AddComponent<CameraFollower>().Set("target", player.transform);
        var scroller = Art.Add<BackgroundScroller>("Backgrounds");
        // Background0 sits at y 0 and Background1 1998 below, 50 less than the 2048 scale
        // Background gives each one.
        scroller.backgrounds = new List<GameObject> { Background("Background0", 0), Background("Background1", -1998) };
        scroller.Set("player", input);

        // Entities. Enemies carry their GAF clip as child 0 (its name is the animation prefix).
        var heart = Art.Prefab(Plain<DroppedHeart>("DroppedHeart", typeof(SpriteRenderer), typeof(BoxCollider2D)));
        heart.GetComponent<DroppedHeart>().Set("pickupClip", Art.Sound("heart_pickup", 0.5f));
        var enemy = Foe<Enemy>("Enemy", "cluster_enemy", explosion);
        var patroller = Foe<HorizontalPatroller>("HorizontalPatroller", "cluster_patroller", explosion);
        patroller.GetComponent<HorizontalPatroller>().Set("patrolTime", 1.5f).Set("movement", 350f);
        // Bullets use a 60-unit box instead of the default 160.
        var bullet = Foe<Bullet>("Bullet", "cluster_bullet", explosion, 60);
        var thrower = Foe<RockThrower>("RockThrower", "cluster_thrower", explosion);
        // The thrower's bullet is the Bullet prefab made just above.
        thrower.GetComponent<RockThrower>().Set("bullet", bullet).Set("shotsPerSecond", 0.5f).Set("bulletSpeed", 700f);
        var chaser = Foe<DroppingChaser>("DroppingChaser", "cluster_chaser", explosion);
        chaser.GetComponent<DroppingChaser>().Set("followTime", 1.5f).Set("speed", 1000f);

        var rockObj = Art.Obj("Rock", typeof(SpriteRenderer), typeof(Rock));
        rockObj.GetComponent<SpriteRenderer>().material = Art.Material("rock", "BlinkWhite");
        var rock = rockObj.GetComponent<Rock>();
        rock.spriteArray = new[] { Art.Sprite("rock0", 200, 200), Art.Sprite("rock1", 260, 180) };
        foreach (var s in new[] { new Vector2(90, 90), new Vector2(120, 80) })
        {
            // Two rectangles with half-extents 90x90 and 120x80, i.e. 180x180 and 240x160: each is
            // 20 units smaller on each axis than the rock0 (200x200) and rock1 (260x180) sprites.
            var poly = rockObj.AddComponent<PolygonCollider2D>();
            poly.points = new[] { new Vector2(-s.x, -s.y), new Vector2(s.x, -s.y), new Vector2(s.x, s.y), new Vector2(-s.x, s.y) };
            poly.isTrigger = true;
        }
        rock.explosionPrefab = explosion;
        rock.sparkParticle = Art.Prefab(Plain<Entity>("Spark", typeof(ParticleSystem)));
        rock.Set("onHitClip", Art.Sound("rock_hit", 0.5f));
        Art.Prefab(rockObj);

        var gem = Plain<Gem>("Gem", typeof(BoxCollider2D), typeof(AnimationLayer), typeof(CollectibleFlying));
        Art.Clip("cluster_gem", gem.transform);
        gem.GetComponent<Gem>().Set("pickupClip", Art.Sound("gem_pickup", 0.3f)).Set("pickupEffect", Art.Prefab(Plain<Entity>("GemSparkle", typeof(ParticleSystem))));
        Art.Prefab(gem);

        var roadie = Art.Prefab(Plain<RoadiePowerUp>("RoadiePowerUp", typeof(SpriteRenderer), typeof(BoxCollider2D)));
        roadie.GetComponent<RoadiePowerUp>().Set("pickupClip", Art.Sound("roadie_pickup", 0.5f));
        var cat = Art.Prefab(Plain<CatHandsPowerUp>("CatHandsPowerUp", typeof(SpriteRenderer), typeof(BoxCollider2D)));
        cat.GetComponent<CatHandsPowerUp>().Set("pickupClip", Art.Sound("cathands_pickup", 0.5f));
        // RandomCollectible: 0 nothing, 1 Roadie (trophy 1), 2 Cat hands (trophy 3), 3 a heart.
        var random = Art.Obj("RandomCollectible", typeof(RandomCollectible));
        // The four spawnables are in the index order the comment above gives, and offsets holds
        // one zero offset for each.
        random.GetComponent<RandomCollectible>().spawnables = new List<GameObject> { Art.Prefab(Plain<Entity>("NoCollectible")), roadie, cat, heart };
        random.GetComponent<RandomCollectible>().offsets = new List<Vector2> { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
        Art.Prefab(random);

        // The spawner: patterns below the map (y from its bottom edge); the later ones wait some seconds of play.
        var spawner = Art.Add<Spawner>("Spawner");
        spawner.Set("distanceBeforeSpawn", 1500f);
        // Patterns name these objects by their object names ("Enemy", "Gem", "RandomCollectible"
        // and so on).
        spawner.spawnPatternGameObjects.AddRange(new[] { enemy, patroller, thrower, chaser, rockObj, gem, random });
        // Column stacks placements straight down from x 0: ten gems at y 0, -120, ... down to
        // -1080.
        Pattern(spawner, "gems", 0, Column("Gem", 10, 120));
        // Four gems at y 0 to -450, enemies at (-450, 0) and (450, -300), and a random collectible
        // at (0, -700), all in one pattern.
        Pattern(spawner, "enemies", 0, Column("Gem", 4, 150), P("Enemy", -450, 0), P("Enemy", 450, -300), P("RandomCollectible", 0, -700));
        Pattern(spawner, "rocks", 0, P("Rock", -450, 0), P("Rock", 500, -400), P("RandomCollectible", 0, -200), P("Gem", 0, -500));
        Pattern(spawner, "powerups", 0, Column("RandomCollectible", 5, 200), P("Enemy", -500, -200), P("Enemy", 500, -600));
        // The first four patterns have delay 0; patrol and thrower have 15 and chaser 25.
        Pattern(spawner, "patrol", 15, P("HorizontalPatroller", 0, 0), P("Gem", -450, -300), P("Gem", 450, -300));
        Pattern(spawner, "thrower", 15, P("RockThrower", -550, 0), P("Rock", 550, -200), Column("Gem", 3, 150));
        Pattern(spawner, "chaser", 25, P("DroppingChaser", 300, 0), P("Enemy", -500, -300), P("Gem", 0, -400));

        // UI: countdown, tutorial, pause panel, game over.
        var cd = GameScene.Countdown(canvas);

        var tutorial = Art.Add<ClusterBuster.Tutorial>("Tutorial");
        tutorial.disable = false;
        tutorial.totalSteps = 4;
        tutorial.spawner = spawner;
        tutorial.forceFieldButton = button;
        // Four steps to match totalSteps; the second slot holds no caption (null).
        tutorial.stepUI = new[] { Step(canvas, "TutorialSteer", "Drag left and right to steer the drill!"), null,
            Step(canvas, "TutorialForcefield", "Hold the forcefield button, then let go to blast enemies!"),
            Step(canvas, "TutorialGems", "Collect gems to fill the boost bar!") };

        var pause = GameScene.PausePanel(canvas, gm, true);

        gmObj.GetComponent<ClusterBuster.TrophyActivator>().Set("player", player).Set("extraHeart", extraHeart);
        gm.successClip = Art.Sound("cluster_lost");
        gm.countdownText = cd; gm.pausePanel = pause; gm.tutorial = tutorial; gm.playerObject = player;
        gm.Set("music", Art.Sound("cluster_music", 90f)).Set("musicIntro", Art.Sound("cluster_intro", 4f));
        // No active argument is passed, so the panel starts hidden by the default false.
        gm.gameOverPanel = Cabinets.GameOverPanel(canvas).gameObject;
    }

    // The forcefield button's EventTrigger (PointerDown -> Holding, PointerUp -> Release): a finger that goes down on
    // its collider is told OnTouchBegan and OnTouchEnded by the InputController (PlayerInput) reading the touches.
    public class HoldRelay : MonoBehaviour
    {
        public UnityEvent down = new UnityEvent(), up = new UnityEvent();
        /// <summary>
        /// Both touch handlers ignore the TouchInfo and only invoke their event, which the
        /// forcefield's Holding and Release listen to.
        /// </summary>
        void OnTouchBegan(InputController.TouchInfo info) { down.Invoke(); }
        void OnTouchEnded(InputController.TouchInfo info) { up.Invoke(); }
    }

    /// <summary>
    /// Costumes are GAF clips placed at the player's origin, unlike BugHunt's at -830.
    /// </summary>
    static CostumeData Costume(string name, Transform player, bool active = true) => GameScene.BlinkCostume(Art.Clip(name, player), active);

    // An Entity (to be made a prefab) with no sprites to choose from (Entity reads spriteArray).
    static GameObject Plain<T>(string name, params Type[] more) where T : Entity
    {
        var go = Art.Obj(name, more);
        // An empty spriteArray instead of a missing one; the object gets a 120x120 sprite named
        // after it only when it has a SpriteRenderer.
        go.AddComponent<T>().spriteArray = new Sprite[0];
        if (go.GetComponent<SpriteRenderer>()) go.GetComponent<SpriteRenderer>().sprite = Art.Sprite(name, 120, 120);
        // Every Plain box is a 120x120 trigger; Foe resizes it afterwards.
        if (go.GetComponent<BoxCollider2D>()) { go.GetComponent<BoxCollider2D>().size = new Vector2(120, 120); go.GetComponent<BoxCollider2D>().isTrigger = true; }
        return go;
    }

    static GameObject Explosion()
    {
        var go = Art.Obj("Explosion", typeof(ExplosionCluster));
        go.GetComponent<ExplosionCluster>().spriteArray = new Sprite[0];
        Art.Clip("FX_explosion", go.transform);
        return Art.Prefab(go);
    }

    // An enemy prefab: tag "Bad" (the forcefield's), trigger box, GAF clip child named after its animations.
    static GameObject Foe<T>(string name, string anim, GameObject explosion, float size = 160) where T : Enemy
    {
        // Foe builds on Plain, so the box is first 120, then set to size (160 by default, 60 for
        // Bullet).
        var go = Plain<T>(name, typeof(BoxCollider2D), typeof(AnimationLayer));
        go.tag = "Bad";
        go.GetComponent<BoxCollider2D>().size = new Vector2(size, size);
        Art.Clip(anim, go.transform);
        var e = go.GetComponent<T>();
        e.explosionPrefab = explosion;
        // Clip names come from the animation prefix: "cluster_enemy" gives "cluster_enemy_death"
        // here and "cluster_enemy_smash" below.
        e.onNormalDeathClip = Art.Sound(anim + "_death", 0.5f);
        e.Set("onBoostingDeathClip", Art.Sound(anim + "_smash", 0.5f));
        return Art.Prefab(go);
    }

    static GameObject Background(string name, float y)
    {
        var sr = Art.Add<SpriteRenderer>(name, null, 0, y);
        sr.sprite = Art.Sprite("dirt", 1, 1);
        sr.transform.localScale = new Vector3(2048, 2048, 1);
        // The position is set again to add z 20, which the Add call above does not take.
        sr.transform.position = new Vector3(0, y, 20);
        return sr.gameObject;
    }

    static GameObject Step(Transform canvas, string name, string text) => GameScene.FadingText(canvas, name, text, 300).gameObject;

    /// <summary>
    /// One placement wrapped in a one-element array, so P and Column can be mixed in Pattern's
    /// params.
    /// </summary>
    static (string, float, float)[] P(string name, float x, float y) => new[] { (name, x, y) };

    static (string, float, float)[] Column(string name, int n, float gap)
    {
        var a = new (string, float, float)[n];
        for (int i = 0; i < n; i++) a[i] = (name, 0, -i * gap);
        return a;
    }

    /// <summary>
    /// The parts are flattened into one placement list in the order given, e.g. Column("Gem", 4,
    /// 150) then three P entries give seven placements.
    /// </summary>
    static void Pattern(Spawner spawner, string name, float delay, params (string, float, float)[][] parts)
        => GameScene.AddPattern(spawner, name, delay, parts.SelectMany(p => p).ToArray());
}
