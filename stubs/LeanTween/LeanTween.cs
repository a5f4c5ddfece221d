// Stand-in for LeanTween (tween library): a plain tween runner stepped by the frame loop; not the vendor's code.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This stub lacks many of LeanTween's ease types, such as the in-only curves, so only these names
/// are available.
/// </summary>
public enum LeanTweenType
{
    linear, easeOutQuad, easeInOutQuad, easeOutCubic, easeInOutCubic, easeInOutSine, easeOutExpo,
    easeOutBounce, easeInBack, easeOutBack, easeOutElastic, once, pingPong
}

// A path of cubic Bézier segments: points come in fours (start, control, control, end).
public class LTBezierPath
{
    public Vector3[] pts;

    public LTBezierPath(Vector3[] pts) { this.pts = pts; }

    public Vector3 point(float ratio)
    {
        int segments = Math.Max(1, pts.Length / 4);
        float f = Mathf.Clamp01(ratio) * segments;
        int i = Math.Min(segments - 1, (int)f);
        float t = f - i;
        Vector3 p0 = pts[i * 4], p1 = pts[i * 4 + 1], p2 = pts[i * 4 + 2], p3 = pts[i * 4 + 3];
        float u = 1f - t;
        return p0 * (u * u * u) + p1 * (3f * u * u * t) + p2 * (3f * u * t * t) + p3 * (t * t * t);
    }
}

// One tween. Interpolation is linear; the ease setters only record their choice.
public class LTDescr
{
    private static int lastId;

    public int id;
    public GameObject gameObject;       // the tweened object; the tween is dropped when it is destroyed
    internal bool hasObject;
    public float time;                  // duration
    public float delay;
    public float passed;
    public bool useEstimatedTime;       // ignore time scale
    public LeanTweenType loopType = LeanTweenType.once;
    public int loopCount;
    public bool isPaused;
    internal bool started;
    internal bool done;
    internal float direction = 1f;
    internal bool fromSet;
    public Vector3 from;
    public Vector3 to;
    internal Func<Vector3> getFrom;
    internal Action<Vector3> apply;
    internal LTBezierPath path;
    internal bool orientToPath2d;
    internal float orientOffset;
    internal Action onComplete;
    internal Action<object> onCompleteObject;
    internal object onCompleteParam;
    internal Action<float> onUpdateFloat;

    internal LTDescr(GameObject go)
    {
        id = ++lastId;
        gameObject = go;
        hasObject = go != null;
    }

    /// <summary>
    /// Every ease setter is ignored here, so tweens stay linear, while LeanTween shapes the
    /// progress along the chosen curve.
    /// </summary>
    public LTDescr setEase(LeanTweenType ease) { return this; }
    public LTDescr setEaseOutQuad() { return setEase(LeanTweenType.easeOutQuad); }
    public LTDescr setEaseInOutQuad() { return setEase(LeanTweenType.easeInOutQuad); }
    public LTDescr setEaseOutCubic() { return setEase(LeanTweenType.easeOutCubic); }
    public LTDescr setEaseInOutCubic() { return setEase(LeanTweenType.easeInOutCubic); }
    public LTDescr setEaseInOutSine() { return setEase(LeanTweenType.easeInOutSine); }
    public LTDescr setEaseOutExpo() { return setEase(LeanTweenType.easeOutExpo); }
    public LTDescr setEaseOutBounce() { return setEase(LeanTweenType.easeOutBounce); }
    public LTDescr setEaseInBack() { return setEase(LeanTweenType.easeInBack); }
    public LTDescr setEaseOutBack() { return setEase(LeanTweenType.easeOutBack); }
    public LTDescr setEaseOutElastic() { return setEase(LeanTweenType.easeOutElastic); }

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { useEstimatedTime = useUnScaledTime; return this; }

    // loops: -1 or none = for ever; n > 0 = n trips out and back.
    public LTDescr setLoopPingPong() { return setLoopPingPong(-1); }
    public LTDescr setLoopPingPong(int loops) { loopType = LeanTweenType.pingPong; loopCount = loops == 0 ? -1 : loops; return this; }

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnComplete(Action<object> onComplete) { onCompleteObject = onComplete; return this; }
    public LTDescr setOnCompleteParam(object onCompleteParam) { this.onCompleteParam = onCompleteParam; return this; }

    // angleOffset (radians) is added to the path's direction when the object is turned along it.
    public LTDescr setOrientToPath2d(bool doesOrient2d, float angleOffset)
    {
        orientToPath2d = doesOrient2d;
        orientOffset = angleOffset;
        return this;
    }

    internal bool ObjectGone { get { return hasObject && gameObject == null; } }

    // Advances by dt; returns true when finished.
    internal bool Step(float dt)
    {
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f) return false;
            dt = -delay;
            delay = 0f;
        }
        if (!started)
        {
            started = true;
            if (!fromSet && getFrom != null) from = getFrom();
        }
        passed += dt;
        float t = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
        Apply(direction > 0f ? t : 1f - t);
        if (t < 1f) return false;

        if (loopType == LeanTweenType.pingPong)
        {
            if (direction < 0f && loopCount > 0) loopCount--;
            if (loopCount == 0) return true;
            direction = -direction;
            passed = time > 0f ? passed - time : 0f;
            return false;
        }
        return true;
    }

    private void Apply(float ratio)
    {
        if (path != null)
        {
            Vector3 p = path.point(ratio);
            if (orientToPath2d && gameObject != null)
            {
                Vector3 ahead = path.point(Mathf.Min(1f, ratio + 0.001f)) - path.point(Mathf.Max(0f, ratio - 0.001f));
                if (ahead.sqrMagnitude > 0f)
                {
                    float angle = (Mathf.Atan2(ahead.y, ahead.x) + orientOffset) * Mathf.Rad2Deg;
                    gameObject.transform.eulerAngles = new Vector3(0f, 0f, angle);
                }
            }
            if (apply != null) apply(p);
        }
        else if (apply != null)
        {
            apply(from + (to - from) * ratio);
        }
        if (onUpdateFloat != null) onUpdateFloat(from.x + (to.x - from.x) * ratio);
    }

    internal void Complete()
    {
        if (onComplete != null) onComplete();
        if (onCompleteObject != null) onCompleteObject(onCompleteParam);
    }
}

// The runner lives on a hidden DontDestroyOnLoad object "~LeanTween"; its Update steps every tween.
public class LeanTween : MonoBehaviour
{
    private static List<LTDescr> tweens = new List<LTDescr>();
    private static GameObject runner;

    static LeanTween()
    {
        EngineHost.OnReset += () => { runner = null; tweens.Clear(); };
    }

    public static void init()
    {
        if (runner != null) return;
        tweens.Clear();     // the old runner was destroyed: a new app start
        runner = new GameObject("~LeanTween");
        runner.AddComponent<LeanTween>();
        DontDestroyOnLoad(runner);
    }

    private void Update()
    {
        if (runner != gameObject) return;
        foreach (LTDescr d in tweens.ToArray())
        {
            if (d.done) continue;
            if (d.ObjectGone) { d.done = true; tweens.Remove(d); continue; }
            if (d.isPaused) continue;
            float dt = d.useEstimatedTime ? Time.unscaledDeltaTime : Time.deltaTime;
            if (d.Step(dt) && !d.done)
            {
                d.done = true;
                tweens.Remove(d);
                d.Complete();
            }
        }
    }

    private static LTDescr Add(GameObject go, float time, Func<Vector3> getFrom, Vector3 to, Action<Vector3> apply)
    {
        init();
        LTDescr d = new LTDescr(go);
        d.time = time;
        d.getFrom = getFrom;
        d.to = to;
        d.apply = apply;
        tweens.Add(d);
        return d;
    }

    // ---- tweens ----

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => t.localScale, to, v => t.localScale = v);
    }

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
    {
        return Add(rectTrans.gameObject, time, () => rectTrans.localScale, to, v => rectTrans.localScale = v);
    }

    public static LTDescr scaleX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => new Vector3(t.localScale.x, 0f, 0f), new Vector3(to, 0f, 0f),
            v => t.localScale = new Vector3(v.x, t.localScale.y, t.localScale.z));
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => t.position, to, v => t.position = v);
    }

    public static LTDescr move(GameObject gameObject, LTBezierPath to, float time)
    {
        Transform t = gameObject.transform;
        LTDescr d = Add(gameObject, time, () => t.position, to.pts[to.pts.Length - 1], v => t.position = v);
        d.path = to;
        return d;
    }

    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => new Vector3(t.position.x, 0f, 0f), new Vector3(to, 0f, 0f),
            v => t.position = new Vector3(v.x, t.position.y, t.position.z));
    }

    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => new Vector3(t.position.y, 0f, 0f), new Vector3(to, 0f, 0f),
            v => t.position = new Vector3(t.position.x, v.x, t.position.z));
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => new Vector3(t.localPosition.y, 0f, 0f), new Vector3(to, 0f, 0f),
            v => t.localPosition = new Vector3(t.localPosition.x, v.x, t.localPosition.z));
    }

    // Alpha of everything the object shows: its sprites, UI graphics and texts, and its renderers' materials.
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        return Add(gameObject, time, () => new Vector3(CurrentAlpha(gameObject), 0f, 0f), new Vector3(to, 0f, 0f),
            v => SetAlpha(gameObject, v.x));
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        return Add(canvasGroup.gameObject, time, () => new Vector3(canvasGroup.alpha, 0f, 0f), new Vector3(to, 0f, 0f),
            v => { if (canvasGroup != null) canvasGroup.alpha = v.x; });
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        LTDescr d = Add(gameObject, time, null, new Vector3(to, 0f, 0f), null);
        d.from = new Vector3(from, 0f, 0f);
        d.fromSet = true;
        d.onUpdateFloat = callOnUpdate;
        return d;
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Add(null, delayTime, null, Vector3.zero, null).setOnComplete(callback);
    }

    public static LTDescr delayedCall(float delayTime, Action<object> callback)
    {
        return Add(null, delayTime, null, Vector3.zero, null).setOnComplete(callback);
    }

    public static float linear(float start, float end, float val)
    {
        return Mathf.Lerp(start, end, val);
    }

    private static float CurrentAlpha(GameObject go)
    {
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        if (sr != null) return sr.color.a;
        Graphic g = go.GetComponent<Graphic>();
        if (g != null) return g.color.a;
        Renderer r = go.GetComponent<Renderer>();
        if (r != null && r.sharedMaterial != null) return r.sharedMaterial.color.a;
        return 1f;
    }

    private static void SetAlpha(GameObject go, float a)
    {
        if (go == null) return;
        foreach (SpriteRenderer sr in go.GetComponentsInChildren<SpriteRenderer>())
        {
            Color c = sr.color; c.a = a; sr.color = c;
        }
        foreach (Graphic g in go.GetComponentsInChildren<Graphic>())
        {
            Color c = g.color; c.a = a; g.color = c;
        }
        foreach (Renderer r in go.GetComponentsInChildren<Renderer>())
        {
            if (r is SpriteRenderer || r.sharedMaterial == null) continue;
            Material m = r.material;
            Color c = m.color; c.a = a; m.color = c;
        }
    }

    // ---- control ----

    private static IEnumerable<LTDescr> Live()
    {
        foreach (LTDescr d in tweens.ToArray()) if (!d.done) yield return d;
    }

    public static void cancel(GameObject gameObject) { cancel(gameObject, false); }

    public static void cancel(GameObject gameObject, bool callOnComplete)
    {
        foreach (LTDescr d in Live())
        {
            if (!d.hasObject || !ReferenceEquals(d.gameObject, gameObject)) continue;
            d.done = true;
            tweens.Remove(d);
            if (callOnComplete) d.Complete();
        }
    }

    public static void cancel(RectTransform rectTransform) { if (rectTransform != null) cancel(rectTransform.gameObject, false); }

    public static void cancel(int uniqueId)
    {
        foreach (LTDescr d in Live())
            if (d.id == uniqueId) { d.done = true; tweens.Remove(d); }
    }

    public static void cancelAll() { cancelAll(false); }

    public static void cancelAll(bool callComplete)
    {
        foreach (LTDescr d in Live())
        {
            d.done = true;
            tweens.Remove(d);
            if (callComplete) d.Complete();
        }
    }

    public static void pause(GameObject gameObject) { foreach (LTDescr d in Live()) if (d.hasObject && ReferenceEquals(d.gameObject, gameObject)) d.isPaused = true; }
    public static void resume(GameObject gameObject) { foreach (LTDescr d in Live()) if (d.hasObject && ReferenceEquals(d.gameObject, gameObject)) d.isPaused = false; }
    public static void pauseAll() { foreach (LTDescr d in Live()) d.isPaused = true; }
    public static void resumeAll() { foreach (LTDescr d in Live()) d.isPaused = false; }

    public static bool isTweening(GameObject gameObject)
    {
        foreach (LTDescr d in Live()) if (d.hasObject && ReferenceEquals(d.gameObject, gameObject)) return true;
        return false;
    }
}
