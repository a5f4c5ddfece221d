// What the eight game scenes share: camera and Canvas, pause panel, countdown, tutorial captions, heart rows, wave
// banners, trigger boxes and spawn patterns. Each helper makes what the scenes made, in the same order.
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static class GameScene
{
    // Design pixels of the whole screen: portrait 1536 x 2048, landscape 2048 x 1536.
    static Vector2 Full(bool portrait) => portrait ? new Vector2(1536, 2048) : new Vector2(2048, 1536);

    // The main camera (orthographic size 1024 in portrait, 768 in landscape; a ScreenShake, then `cameraComponents`),
    // the Canvas with the EventSystem, then (if `objectPool`) a root "ObjectPool".
    public static (Camera cam, Transform canvas) Begin(bool portrait, bool objectPool = true, params Type[] cameraComponents)
    {
        var types = new Type[cameraComponents.Length + 1];
        types[0] = typeof(ScreenShake);
        cameraComponents.CopyTo(types, 1);
        var cam = Art.Camera(portrait ? 1024f : 768f, types);
        var canvas = Art.Canvas().transform;
        if (objectPool) Art.Obj("ObjectPool", typeof(ObjectPool));
        return (cam, canvas);
    }

    // The pause panel (hidden): its "Paused" title (object `titleName`), Resume and Quit (to the GameSelectionMenu).
    public static GameObject PausePanel(Transform canvas, AbstractGameManager gm, bool portrait, string titleName = "PauseTitle")
    {
        var size = Full(portrait);
        var pause = Art.Ui("PausePanel", canvas, 0, 0, size.x, size.y, typeof(Image));
        Art.Text(titleName, pause.transform, "Paused", 0, 300);
        Art.Button("ResumeButton", pause.transform, () => gm.Resume(true), 0, 0, "Resume");
        Art.Button("QuitButton", pause.transform, () => gm.ChangeScene("GameSelectionMenu"), 0, -150, "Quit");
        pause.SetActive(false);
        return pause;
    }

    public static Button PauseButton(Transform canvas, AbstractGameManager gm, float x, float y)
        => Art.Button("PauseButton", canvas, () => gm.Pause(true), x, y, "II");

    // "Tap to start / Ready? / GO!": a TMP text (w x h at (0, y); its text set unless null) with a CanvasGroup and the
    // CountdownText and its two sounds.
    public static CountdownText Countdown(Transform canvas, float y = 0, string text = null, float w = 800, float h = 200)
    {
        var go = Art.Ui("CountdownText", canvas, 0, y, w, h, typeof(TextMeshProUGUI), typeof(CanvasGroup), typeof(CountdownText));
        if (text != null) go.GetComponent<TextMeshProUGUI>().text = text;
        var cd = go.GetComponent<CountdownText>();
        cd.readySound = Art.Sound("ready");
        cd.goSound = Art.Sound("go");
        return cd;
    }

    // A tutorial caption (hidden): a 1200 x h panel with a CanvasGroup at (0, y) and its text, named name + "Text".
    public static GameObject Caption(Transform canvas, string name, string text, float y, float h = 200)
    {
        var go = Art.Ui(name, canvas, 0, y, 1200, h, typeof(CanvasGroup));
        Art.Text(name + "Text", go.transform, text);
        go.SetActive(false);
        return go;
    }

    // A hidden TMP text with a CanvasGroup (faded in and out by its script): tutorial steps, banners, damage numbers.
    public static TMP_Text FadingText(Transform parent, string name, string text = "", float y = 0)
    {
        var t = Art.Text(name, parent, text, 0, y);
        t.gameObject.AddComponent<CanvasGroup>();
        t.gameObject.SetActive(false);
        return t;
    }

    // A row of `count` heart images "Heart0".. (100 x 100, 110 apart) from (x, y).
    public static GameObject[] Hearts(Transform canvas, int count, float x, float y)
    {
        var hearts = new GameObject[count];
        for (int i = 0; i < count; i++) hearts[i] = Art.Image("Heart" + i, canvas, x + i * 110, y, 100, 100).gameObject;
        return hearts;
    }

    // The wave banner (GauntletSmash's WaveText) and the hidden wave tally panel between waves.
    public static GauntletSmash.WaveText WaveText(Transform canvas)
        => FadingText(canvas, "WaveText", "", 300).gameObject.AddComponent<GauntletSmash.WaveText>();

    public static ScoreTally WaveClearPanel(Transform canvas)
    {
        var clear = Art.Ui("WaveClearPanel", canvas, 0, 0, 1000, 600, typeof(Image), typeof(ScoreTally));
        var tally = clear.GetComponent<ScoreTally>();
        Art.Text("WaveClearTitle", clear.transform, "Wave clear!", 0, 200);
        tally.scoreField = Art.Text("WaveScore", clear.transform, "Score: 0", 0, 50);
        tally.ticketField = Art.Text("WaveTickets", clear.transform, "x 0", 0, -80);
        tally.tallyA = Art.Sound("tally_a", 0.1f); tally.tallyB = Art.Sound("tally_b", 0.5f);
        clear.SetActive(false);
        return tally;
    }

    // A trigger box; `moves`: with a kinematic Rigidbody2D (trigger pairs need a body on one side to report).
    public static void TriggerBox(GameObject go, float w, float h, bool moves)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.isTrigger = true;
        if (!moves) return;
        var rb = go.AddComponent<Rigidbody2D>();
        rb.bodyType = RigidbodyType2D.Kinematic;
        rb.gravityScale = 0;
    }

    // A costume: its clip object (hidden unless `active`) and the BlinkWhite material PlayerHealth flashes.
    public static CostumeData BlinkCostume(GameObject clip, bool active = false)
    {
        clip.SetActive(active);
        return new CostumeData { costumeObject = clip, material = Art.Material(clip.name, "BlinkWhite") };
    }

    // A spawn pattern of objects at (x, y), added to the spawner as `name`, spawned after `delay` seconds of play.
    public static void AddPattern(PatternSpawner spawner, string name, float delay, params (string name, float x, float y)[] objects)
    {
        var p = new Pattern();
        foreach (var o in objects) p.objectList.Add(new PatternObject { name = o.name, x = o.x, y = o.y });
        spawner.AddPatterns(JsonUtility.ToJson(p), name, delay);
    }
}
