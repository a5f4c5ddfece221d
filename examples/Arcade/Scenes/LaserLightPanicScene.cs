/*
 * Builds the LaserLightPanic scene in code. Build creates the canvas, the GameManager and one
 * shared explosion prefab. It then makes the cannon with its hidden extras, the hearts and lives
 * HUD, the floor plating, four enemy prefabs with ten spawn patterns, five power-ups and the UI.
 * It wires references into the GameManager, PlayerInput and TrophyActivator. The generic helpers
 * each create one configured object and register it with Art.Prefab. Bullet and Explosion return
 * the prefab object, while Enemy and PowerUp return the component so callers can chain Set.
 */
using GAF.Core;
using GAFInternal.Core;
using UnityEngine;
using UnityEngine.UI;
using LaserLightPanic;

// LaserLightPanic (landscape, map x ±1024, y ±768): Rose's cannon at the bottom, dragged left and right, fires by
// itself; enemies fly in from the top to formation points. Waves are pairs of spawn patterns, then a tally break.
public static class LaserLightPanicScene
{
    [Scene("LaserLightPanic")]
    public static void Build()
    {
        var canvas = GameScene.Begin(false).canvas;
        Art.Obj("Background", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Art.Sprite("laser_background", 2048, 1536);
        var gmObj = Art.Obj("GameManager", typeof(LaserLightPanic.GameManager), typeof(LaserLightPanic.TrophyActivator));
        var gm = gmObj.GetComponent<LaserLightPanic.GameManager>();
        // One explosion prefab is shared by the cannon's input and every enemy.
        var explosion = Explosion();

        // The cannon: its GAF clip (child 0), the super-shot charger, the laser accessory, the axe thrower (trophy 2).
        var player = Art.Obj("Player", null, 0, -600, typeof(AnimationLayer), typeof(PlayerHealth), typeof(LaserLightPanic.PlayerScore),
            typeof(LaserLightPanic.PlayerInput));
        player.tag = "Player";
        GameScene.TriggerBox(player, 200, 150, true);
        Art.Clip("CannonClip", player.transform).AddComponent<MeshRenderer>().materials = new[] { Art.Material("cannon", "BlinkWhite") };
        // The charger sits 150 above the cannon, plays once and starts hidden. PlayerInput
        // receives it as superBulletCharger.
        var charger = Art.Clip("SuperShotCharger", player.transform, 0, 150).GetComponent<GAFBakedMovieClip>();
        charger.settings.wrapMode = GAFWrapMode.Once;
        charger.gameObject.SetActive(false);
        var accessory = Art.Obj("LaserAccessory", player.transform, 0, 100, typeof(SpriteRenderer));
        accessory.GetComponent<SpriteRenderer>().sprite = Art.Sprite("laser_accessory");
        accessory.SetActive(false);
        // The axe thrower starts inactive. It is handed to TrophyActivator below, together with
        // the extra heart and the plating.
        var axes = Art.Add<AxeThrower>("AxeThrower", player.transform, 0, 100);
        axes.axe = Bullet<LaserLightPanic.Bullet>("Axe", 1200, Vector3.up, true, 60, 60);
        axes.time = 8; axes.axesPerSecond = 4;
        axes.Set("axeClip", Art.Sound("axe_throw", 0.3f));
        axes.gameObject.SetActive(false);

        var hearts = GameScene.Hearts(canvas, 3, -950, 680);
        // The extra heart is at x = -950 + 3 * 110 = -620, the slot after three hearts spaced 110
        // apart. It borrows the first heart's sprite.
        var extraHeart = Art.Image("ExtraHeart", canvas, -950 + 3 * 110, 680, 100, 100).gameObject;
        extraHeart.GetComponent<Image>().sprite = hearts[0].GetComponent<Image>().sprite;
        extraHeart.SetActive(false);
        var livesText = Art.Ui("LivesLeftText", canvas, -950, 580, 200, 80, typeof(Text)).GetComponent<Text>();
        // "x 1" matches gm.livesLeft = 1, set near the end of Build.
        livesText.text = "x 1";
        // maxLives 3 matches the three hearts created above.
        player.GetComponent<PlayerHealth>().Set("hearts", hearts).Set("maxLives", 3).Set("maxInvincibilityTime", 1.5f)
            .Set("healthyHeartSprite", hearts[0].GetComponent<Image>().sprite).Set("takeDamageSound", Art.Sound("cannon_hurt"))
            .Set("takeDamageVoiceOver", new[] { Art.Sound("rose_ow", 0.5f) });

        var input = player.GetComponent<LaserLightPanic.PlayerInput>();
        // Player shots are 30x60 at speed 1500. The super shot is 200x200 at speed 1800 and is
        // marked indestructable.
        input.Set("autoFireClips", new[] { Art.Sound("fire0", 0.2f), Art.Sound("fire1", 0.2f) }).Set("superShotClip", Art.Sound("supershot_charge", 0.5f))
            .Set("maxSpeed", 1500f).Set("acceleration", 1f).Set("bulletPrefab", Bullet<LaserLightPanic.Bullet>("PlayerBullet", 1500, Vector3.up, true, 30, 60))
            .Set("superBulletPrefab", Bullet<LaserLightPanic.Bullet>("SuperBullet", 1800, Vector3.up, true, 200, 200, true))
            .Set("startingWeapon", new Weapon(null, 0.25f, -1)).Set("superBulletCharger", charger);
        input.explosionPrefab = explosion;
        input.laserAccesories = new[] { accessory };
        input.enabled = false;   // switched on by GameManager.CountdownOver

        // Floor plating (trophy 3): plates across the floor above the cannon, each blocks one enemy shot.
        var plating = Art.Add<FloorPlating>("FloorPlating", null, 0, -420);
        var plates = new GameObject[8];
        for (int i = 0; i < 8; i++)
        {
            // Plate i is centred at x = -896 + i * 256: i = 0 gives -896 and i = 7 gives 896. The
            // eight 256-wide plates cover the full map width, -1024..1024.
            plates[i] = Art.Obj("FloorPlate" + i, plating.transform, -896 + i * 256, 0, typeof(SpriteRenderer), typeof(FloorPlate));
            plates[i].GetComponent<SpriteRenderer>().sprite = Art.Sprite("floor_plate", 256, 40);
            plates[i].GetComponent<FloorPlate>().Set("powerupParent", plating);
            // Each plate's trigger is 250 wide, 6 less than the spacing.
            GameScene.TriggerBox(plates[i], 250, 40, false);
            plates[i].SetActive(false);
        }
        plating.time = 10;
        plating.blockedClip = Art.Sound("plate_blocked", 0.3f);
        plating.Set("plates", plates);
        plating.gameObject.SetActive(false);
        gmObj.GetComponent<LaserLightPanic.TrophyActivator>().Set("extraHeart", extraHeart).Set("axeThrower", axes).Set("floorPlating", plating);

        // Enemies (tag "Bad") and the spawner: a wave is two patterns (then three, ...) one after the other.
        var shot = Bullet<LaserLightPanic.Bullet>("EnemyBullet", 500, Vector3.down, false, 30, 60);
        var single = Enemy<SingleMoveEnemy>("Single", shot, explosion, 100, 0.25f);
        // Set returns the component, so step settings chain onto the Enemy result.
        var stepper = Enemy<StepperEnemy>("Stepper", shot, explosion, 150, 0.25f).Set("stepSize", 100f).Set("delayTime", 0.5f);
        var rusher = Enemy<RusherEnemy>("Rusher", shot, explosion, 500, 0.2f);
        var tanky = Enemy<TankyEnemy>("Tanky", shot, explosion, 300, 0.3f).Set("healthSprites", Art.Sprites("tanky_health", 4));
        var spawner = Art.Add<LaserLightPanic.Spawner>("Spawner");
        // The patterns below refer to these prefabs by the names given to Enemy ("Single",
        // "Stepper", "Rusher", "Tanky").
        spawner.spawnPatternGameObjects.AddRange(new[] { single.gameObject, stepper.gameObject, rusher.gameObject, tanky.gameObject });
        Pattern(spawner, "singles", ("Single", -200, 300), ("Single", 200, 300));
        Pattern(spawner, "steppers", ("Stepper", -300, 200), ("Stepper", 300, 200));
        Pattern(spawner, "rushers", ("Rusher", -400, 450), ("Rusher", 400, 450));
        Pattern(spawner, "tanky", ("Tanky", 0, 450));
        Pattern(spawner, "mixed", ("Single", -500, 300), ("Stepper", 500, 200), ("Single", 0, 400));
        Pattern(spawner, "mixed2", ("Tanky", -300, 450), ("Rusher", 300, 450), ("Single", 0, 250));
        Pattern(spawner, "line", ("Single", -400, 350), ("Single", 0, 350), ("Single", 400, 350));
        Pattern(spawner, "stairs", ("Stepper", -500, 150), ("Stepper", 0, 250), ("Stepper", 500, 350));
        Pattern(spawner, "ambush", ("Rusher", -200, 500), ("Rusher", 200, 500), ("Tanky", 0, 300));
        Pattern(spawner, "fortress", ("Tanky", -400, 450), ("Tanky", 400, 450), ("Single", 0, 300));

        // Power-ups: the three weapon upgrades, then the trophies' axes and floor plating (GameManager drops the
        // last two unless trophies 2 and 3 are on).
        var trio = PowerUp<QuartizineTrio>("QuartizineTrio").Set("bullet", Bullet<LaserLightPanic.Bullet>("TrioBullet", 1500, Vector3.up, true, 30, 60))
            .Set("weaponUpgrade", new Weapon(null, 0.2f, 8f));
        var heretic = PowerUp<HereticAnguish>("HereticAnguish").Set("bullet", Bullet<HereticBullet>("HereticBullet", 1200, Vector3.up, true, 40, 40, false, true))
            .Set("weaponUpgrade", new Weapon(null, 0.15f, 8f));
        // The beam has speed 0 and a 200x1500 box.
        var beam = Bullet<LaserLightCannon>("LaserLightCannon", 0, Vector3.up, true, 200, 1500, true, true);
        // Offsetting the 1500-tall box by -750 makes it span local y -1500..0.
        beam.GetComponent<BoxCollider2D>().offset = new Vector2(0, -750);
        beam.GetComponent<LaserLightCannon>().time = 1.5f;
        beam.GetComponent<LaserLightCannon>().Set("boxCollider", beam.GetComponent<BoxCollider2D>()).Set("maskTransform", beam.transform);
        // The beam's weapon carries its own shootClip.
        var cannon = PowerUp<LaserLightCannonPowerup>("LaserLightCannonPowerup").Set("bullet", beam)
            .Set("weaponUpgrade", new Weapon(null, 5f, 10f) { shootClip = Art.Sound("laser_beam", 1.5f) });
        gm.powerups = new System.Collections.Generic.List<GameObject> { trio.gameObject, heretic.gameObject, cannon.gameObject,
            PowerUp<AxesPowerUp>("AxesPowerUp").gameObject, PowerUp<FloorPlatingPowerUp>("FloorPlatingPowerUp").gameObject };

        // UI: countdown, wave banner (GauntletSmash's WaveText), the wave tally, pause panel, game over.
        var cd = GameScene.Countdown(canvas, 100, "Tap to start", 400, 80);
        // The wave banner, the tally panel and the pause panel all come from GameScene helpers.
        gm.waveText = GameScene.WaveText(canvas);
        var tally = GameScene.WaveClearPanel(canvas);
        var pause = GameScene.PausePanel(canvas, gm, false);

        gm.player = player; gm.playerObject = player; gm.waveSeperator = tally; gm.livesLeft = 1; gm.Set("livesLeftText", livesText);
        gm.successClip = Art.Sound("wave_clear"); gm.lostClip = Art.Sound("lost");
        gm.countdownText = cd; gm.pausePanel = pause;
        gm.Set("music", Art.Sound("laser_music", 90f)).Set("musicIntro", Art.Sound("laser_intro", 4f));
        gm.gameOverPanel = Cabinets.GameOverPanel(canvas).gameObject;
    }

    // A bullet prefab (a Bullet or subclass T): speed, direction, side; `gaf`: an AnimationLayer with a clip child.
    static GameObject Bullet<T>(string name, float speed, Vector3 dir, bool friendly, float w, float h, bool indestructable = false, bool gaf = false) where T : LaserLightPanic.Bullet
    {
        // The sprite and the trigger box share the requested size.
        var go = Art.SpriteObject(name, (int)w, (int)h);
        // With gaf, the AnimationLayer is added before its "<name>Clip" child.
        if (gaf) { go.AddComponent<AnimationLayer>(); Art.Clip(name + "Clip", go.transform); }
        var b = go.AddComponent<T>();
        b.speed = speed; b.direction = dir; b.isFriendly = friendly; b.indestructable = indestructable;
        GameScene.TriggerBox(go, w, h, true);
        return Art.Prefab(go);
    }

    static GameObject Explosion()
    {
        var go = Art.Obj("Explosion", typeof(AnimationLayer));
        Art.Clip("ExplosionClip", go.transform);
        // animationPrefix names the explosion's animation.
        go.AddComponent<Explosion>().Set("animationPrefix", "laser_explosion");
        return Art.Prefab(go);
    }

    static T Enemy<T>(string name, GameObject shot, GameObject explosion, float speed, float shotsPerSecond) where T : EnemyEntity
    {
        // Every enemy is a 150x150 sprite and trigger, tagged "Bad".
        var go = Art.SpriteObject(name, 150, 150);
        go.tag = "Bad";
        GameScene.TriggerBox(go, 150, 150, false);
        var e = go.AddComponent<T>();
        // All enemies use the same enterSpeed of 700; only speed and fire rate differ.
        e.speed = speed; e.enterSpeed = 700; e.shotsPerSecond = shotsPerSecond;
        e.bulletPrefab = shot; e.explosionPrefab = explosion;
        // Sounds are named after the enemy, for example "Single_die" and "Single_fire".
        e.Set("damageClip", Art.Sound(name + "_die", 0.4f)).Set("fireClip", Art.Sound(name + "_fire", 0.2f));
        // The Art.Prefab result is not kept. Callers reach the object through the returned
        // component's gameObject.
        Art.Prefab(go);
        return e;
    }

    static T PowerUp<T>(string name) where T : Entity
    {
        var go = Art.SpriteObject(name, 100, 100);
        GameScene.TriggerBox(go, 100, 100, false);
        var p = go.AddComponent<T>();
        // Every power-up falls at the same speed, 250.
        p.Set("fallSpeed", 250f);
        Art.Prefab(go);
        return p;
    }

    // A spawn pattern: enemies start above the screen at x and fly in to (x, endY).
    static void Pattern(LaserLightPanic.Spawner spawner, string name, params (string name, float x, float endY)[] enemies)
    {
        var p = new Pattern();
        foreach (var e in enemies)
            p.objectList.Add(new PatternObject { name = e.name, x = e.x, y = 900, laserLightEndPositionX = e.x, laserLightEndPositionY = e.endY });
        // The pattern is serialized with JsonUtility before it is added under its name, with 3 as
        // the last argument.
        spawner.AddPatterns(JsonUtility.ToJson(p), name, 3f);
    }
}
