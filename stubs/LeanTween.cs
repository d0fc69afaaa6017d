// Stand-in for LeanTween: linear tweens of a value or a RectTransform's scale, ticked once a frame
// on Time.deltaTime by the stand-in's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    internal GameObject gameObject;
    internal RectTransform rectTransform;
    internal Vector3 fromScale, toScale;
    internal float from, to, time, delay, passed;
    internal bool started;
    internal Action<float> onUpdate;
    internal Action onComplete;

    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
}

public static class LeanTween
{
    static List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr value(float from, float to, float time) => value(null, from, to, time);

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        var tween = new LTDescr { gameObject = gameObject, from = from, to = to, time = time };
        tweens.Add(tween);
        return tween;
    }

    public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time)
    {
        LTDescr tween = value(rectTransform.gameObject, 0, 1, time);
        tween.rectTransform = rectTransform;
        tween.toScale = to;
        return tween;
    }

    public static bool isTweening(GameObject gameObject) => tweens.Exists(t => t.gameObject == gameObject);

    public static void cancel(GameObject gameObject) { tweens.RemoveAll(t => t.gameObject == gameObject); }

    internal static void Reset() { tweens.Clear(); }

    /// <summary>After its delay a tween runs linearly from start to end; onComplete follows the last update.</summary>
    internal static void Tick()
    {
        foreach (LTDescr t in tweens.ToArray())
        {
            if (!tweens.Contains(t)) continue;
            if (t.gameObject != null && t.gameObject.destroyed) { tweens.Remove(t); continue; }
            t.passed += Time.deltaTime;
            if (t.passed < t.delay) continue;
            if (!t.started && t.rectTransform != null) t.fromScale = t.rectTransform.localScale;
            t.started = true;
            float k = t.time > 0 ? Math.Min(1f, (t.passed - t.delay) / t.time) : 1f;
            if (t.rectTransform != null) t.rectTransform.localScale = t.fromScale + (t.toScale - t.fromScale) * k;
            t.onUpdate?.Invoke(t.from + (t.to - t.from) * k);
            if (k < 1f) continue;
            tweens.Remove(t);
            t.onComplete?.Invoke();
        }
    }
}
