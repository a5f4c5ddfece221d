/*
 * Builds the sword-training level. It makes a screen canvas and camera from GameScene.Begin, a
 * world-space canvas for the two fading damage texts, and a background sprite, then the HUD, the
 * shape controller, the enemy controller, the player, the tutorial, the tally panel, the countdown
 * and the pause panel. Static tables give the traceable shapes' outlines and the costume clip
 * names, and helpers turn them into prefabs. Each controller gets the references to the others
 * that it is given here, and the GameManager receives all of them at the end, including the bar
 * frames.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SwordTraining
{
    // SwordTraining (landscape): Connie (left) against Holo-Pearl (right). Shape icons queue at the top; the current
    // shape is shown large at world (0,0) and traced there. HUD: the two health bars, the phase and feedback banners.
    public static class SwordTrainingScene
    {
        // The shapes' outlines (EdgeCollider2D, graded) in sprite units.
        static readonly (string name, float[] edge)[] Shapes =
        {
            ("ShapeTriangle", new float[] { 0, 100, 87, -50, -87, -50, 0, 100 }),
            ("ShapeDiamond", new float[] { 0, 100, 100, 0, 0, -100, -100, 0, 0, 100 }),
            ("ShapeHexagon", new float[] { 100, 0, 50, 87, -50, 87, -100, 0, -50, -87, 50, -87, 100, 0 }),
            ("ShapePentagon", new float[] { 0, 100, -95, 31, -59, -81, 59, -81, 95, 31, 0, 100 }),
        };

        /// <summary>
        /// The names of the five alternate costume clips, each built by Art.MeshClip as a child of
        /// Connie; the default connie clip is not among them.
        /// </summary>
        static readonly string[] Costumes = { "overallsconnie", "lisaconnie", "stevonnie", "gemhuntconnie", "originalconnie" };

        [Scene("SwordTraining")]
        public static void Build()
        {
            var (cam, canvas) = GameScene.Begin(false);
            // The world canvas is a RectTransform object with a Canvas in world space; both damage
            // texts are placed under it rather than under the screen canvas.
            var world = Art.Obj("WorldCanvas", typeof(RectTransform)).AddComponent<Canvas>();
            world.renderMode = RenderMode.WorldSpace;
            Art.Obj("Background", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Art.Sprite("training_room", 2732, 1536);

            var gmObj = Art.Obj("GameManager", typeof(GameManager), typeof(TrophyActivator));
            var gm = gmObj.GetComponent<GameManager>();

            // HUD: the health bars (the frame is shaken, the fill is scaled), the phase and the feedback banners
            var enemyBar = Bar("EnemyHealthBar", canvas, -650, 650);
            var playerBar = Bar("PlayerHealthBar", canvas, 150, 650);
            var stateField = Banner("StateText", canvas, 250);
            var feedbackField = Banner("FeedbackText", canvas, -350);

            // The shapes: the queue's parent at the top, the prefabs, the "critical" label
            var shapes = Art.Add<ShapeController>("ShapeController", null, 0, 550);
            var critical = Art.Ui("CriticalText", canvas, 0, 420, 400, 80, typeof(Text)).GetComponent<Text>();
            critical.text = "CRITICAL!";
            // The label is scaled to zero and made inactive, so it must be both enabled and scaled
            // up before it can be seen.
            critical.transform.localScale = Vector3.zero;
            critical.gameObject.SetActive(false);
            // One prefab for each Shapes entry, four in all, in table order.
            shapes.shapePrefabs = Shapes.Select(s => ShapePrefab(s.name, s.edge)).ToArray();
            shapes.criticalText = critical;
            shapes.maskedMaterial = Art.Material("SpriteMasked");
            shapes.spritesMaterial = Art.Material("SpriteFlash");
            shapes.drawFail = Art.Sound("draw_fail");
            shapes.drawSuccess = Art.Sound("draw_success");
            shapes.drawPerfect = Art.Sound("draw_perfect");

            // Holo-Pearl: one prefab per enemy type, spawned by the EnemyController; the smoke of its entrance and death
            var enemies = Art.Add<EnemyController>("EnemyController");
            var smoke = Art.Add<ParticleSystem>("Smoke", enemies.transform, 540, -70);
            // main is a struct, but ParticleSystem module structs write through to the system, so
            // setting loop and duration on the copy takes effect.
            var main = smoke.main;
            main.loop = false;
            main.duration = 1f;
            // One after-image prefab is shared by all three enemy prefabs.
            var afterImage = AfterImagePrefab();
            // Three enemy prefabs, HoloPearl, HoloPearlBlue and HoloPearlRed, each with sounds
            // named after it, for example HoloPearlRed_attack.
            enemies.enemyArray = new[] { "HoloPearl", "HoloPearlBlue", "HoloPearlRed" }.Select(n => EnemyPrefab(n, afterImage)).ToArray();
            enemies.healthBar = enemyBar;
            enemies.damageText = GameScene.FadingText(world.transform, "EnemyDamageText");
            enemies.Set("startHealth", 800).Set("healthIncrease", 200).Set("enemiesBeforeIncrease", 1);

            // Connie: input, health, score, costumes (one GAF clip each; the default one is "connie")
            var player = Art.Obj("Connie", null, -540, -70, typeof(PlayerController), typeof(Shape), typeof(LineRenderer),
                typeof(AnimationLayer), typeof(PlayerCostume), typeof(PlayerHealth), typeof(PlayerScore));
            var pc = player.GetComponent<PlayerController>();
            var line = player.GetComponent<LineRenderer>();
            // The line starts disabled and uses world space, so its points are world positions,
            // not positions relative to Connie.
            line.enabled = false;
            line.useWorldSpace = true;
            pc.line = line;
            pc.shapeController = shapes;
            // The draw particles are a child of Connie; the player's damage text goes under the
            // world canvas, like the enemy's.
            pc.drawParticles = Art.Add<ParticleSystem>("DrawParticles", player.transform);
            pc.damageText = GameScene.FadingText(world.transform, "PlayerDamageText");
            pc.attackSound = Art.Sound("connie_attack");
            pc.blockSound = Art.Sound("connie_block");
            pc.damageSound = Art.Sound("connie_damage");
            pc.drawSound = Art.Sound("draw_loop", 2f);
            pc.Set("actionLines", new[] { Art.Sound("connie_line_hup"), Art.Sound("connie_line_ha"), Art.Sound("connie_line_yah") });
            player.GetComponent<PlayerHealth>().Set("totalHealth", 100).Set("healthBar", playerBar)
                .Set("takeDamageLines", new[] { Art.Sound("connie_ow"), Art.Sound("connie_oof") });
            var costume = player.GetComponent<PlayerCostume>();
            // The default costume uses the connie clip; each of the five Costumes names becomes
            // one more CostumeData.
            costume.defaultCostume = new CostumeData { costumeObject = Art.MeshClip("connie", player.transform) };
            costume.costumeData = Costumes.Select(n => new CostumeData { costumeObject = Art.MeshClip(n, player.transform, false) }).ToArray();

            // The first-run tutorial: four steps' captions
            var tutorial = Art.Add<Tutorial>("Tutorial");
            tutorial.shapeController = shapes;
            tutorial.disable = false;
            // Four steps match the four captions, which are named TutorialStep plus their index,
            // TutorialStep0 to TutorialStep3.
            tutorial.totalSteps = 4;
            tutorial.stepUI = new[] { "Train with Holo-Pearl!", "Trace the shape with your finger. Start inside it!",
                "A good trace swings your sword!", "In BLOCK, trace well to parry her attack!" }
                .Select((t, i) => GameScene.Caption(canvas, "TutorialStep" + i, t, -500, 150)).ToArray();

            // The tally shown when an enemy is down
            var downPanel = Art.Ui("EnemyDownPanel", canvas, 0, 0, 900, 500, typeof(Image), typeof(ScoreTally));
            var tally = downPanel.GetComponent<ScoreTally>();
            Art.Text("EnemyDownTitle", downPanel.transform, "Holo-Pearl defeated!", 0, 150);
            tally.scoreField = Art.Text("TallyScore", downPanel.transform, "", 0, 0);
            tally.ticketField = Art.Text("TallyTickets", downPanel.transform, "", 0, -100);
            tally.tallyA = Art.Sound("tally_a", 0.1f);
            tally.tallyB = Art.Sound("tally_b", 0.5f);
            downPanel.SetActive(false);

            // Tap to start / Ready? / GO!
            GameScene.Countdown(canvas);

            // Pause menu: Resume and Quit, as the scene's buttons called the GameManager
            var pause = GameScene.PausePanel(canvas, gm, false);

            gm.shapeController = shapes;
            gm.enemyController = enemies;
            gm.playerController = pc;
            gm.enemyDownPanel = downPanel;
            gm.stateField = stateField;
            gm.feedbackField = feedbackField;
            // enemyBar and playerBar are the fills, so their parent is each bar's frame from Bar,
            // made by Art.Image like the fill itself.
            gm.enemyHealth = (RectTransform)enemyBar.parent;
            gm.playerHealth = (RectTransform)playerBar.parent;
            gm.successClip = Art.Sound("enemy_down");
            gm.lostClip = Art.Sound("connie_lost");
            gm.cam = cam;
            gm.pausePanel = pause;
            gm.tutorial = tutorial;
            gm.playerObject = player;
            gm.gameOverPanel = Cabinets.GameOverPanel(canvas, false).gameObject;
            gm.Set("music", Art.Sound("sword_loop", 60f)).Set("musicIntro", Art.Sound("sword_intro", 4f));
            // The TrophyActivator gets the player controller directly.
            gmObj.GetComponent<TrophyActivator>().player = pc;
        }

        // A bar: the frame (shaken, placed by GameManager) and its fill (scaled to the health left); returns the fill.
        static RectTransform Bar(string name, Transform canvas, float x, float y)
        {
            var frame = Art.Image(name, canvas, x, y, 500, 60);
            // The 480x44 fill sits inside the 500x60 frame, leaving a margin of 10 units at each
            // side and 8 at the top and bottom.
            return (RectTransform)Art.Image(name + "Fill", frame.transform, 0, 0, 480, 44).transform;
        }

        static TMP_Text Banner(string name, Transform canvas, float y)
        {
            var t = Art.Text(name, canvas, "", 0, y);
            // A CanvasGroup alpha of 0 hides the banner until something raises it.
            t.gameObject.AddComponent<CanvasGroup>().alpha = 0;
            return t;
        }

        static GameObject ShapePrefab(string name, float[] xy)
        {
            var go = Art.Obj(name, typeof(SpriteRenderer), typeof(Shape), typeof(PolygonCollider2D), typeof(EdgeCollider2D));
            var sr = go.GetComponent<SpriteRenderer>();
            sr.sprite = Art.Sprite(name, 256, 256);
            // Each shape has its own flash material, named after it, for example
            // ShapeTriangleFlash.
            sr.material = Art.Material(name + "Flash");
            // Pairs the flat array into points: the triangle's 8 numbers give 4 points, and the
            // last point repeats the first, so the edge is closed.
            var edge = Enumerable.Range(0, xy.Length / 2).Select(i => new Vector2(xy[2 * i], xy[2 * i + 1])).ToArray();
            go.GetComponent<EdgeCollider2D>().points = edge;
            // The sprite's area, a little wider than its outline
            go.GetComponent<PolygonCollider2D>().points = edge.Take(edge.Length - 1).Select(p => p * 1.2f).ToArray();
            return Art.Prefab(go);
        }

        static GameObject EnemyPrefab(string name, GameObject afterImagePrefab)
        {
            var go = Art.Obj(name, typeof(Enemy), typeof(AnimationLayer));
            // The enemy and its after-image both use the pearl mesh clip.
            Art.MeshClip("pearl", go.transform);
            var after = Art.Add<GafAfterImage>("AfterImages", go.transform);
            after.maxAfterImages = 4;
            after.timeBetweenImages = 0.05f;
            after.Set("afterImagePrefab", afterImagePrefab).Set("fadeoutSpeed", 0.3f).Set("imageSpeed", 1f);
            var e = go.GetComponent<Enemy>();
            e.attackSound = Art.Sound(name + "_attack");
            e.blockSound = Art.Sound(name + "_block");
            e.damageSound = Art.Sound(name + "_damage");
            return Art.Prefab(go);
        }

        static GameObject AfterImagePrefab()
        {
            // The after-image is a bare AnimationLayer with the pearl clip and no Enemy component.
            var go = Art.Obj("PearlAfterImage", typeof(AnimationLayer));
            Art.MeshClip("pearl", go.transform);
            return Art.Prefab(go);
        }
    }
}
