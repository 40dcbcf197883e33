// Stand-in for the LeanTween package: tweens values, rotations and positions over time on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeOutCubic, easeInOutCubic, easeOutQuint, easeOutExpo }

/// <summary>One running tween; its setters return it so calls can be chained.</summary>
public class LTDescr
{
    internal GameObject target;
    internal float from, to, time, delay, passed;
    internal LeanTweenType ease;
    internal bool begun;
    internal Action begin;
    internal Action<float> apply;
    internal Action<float> onUpdate;
    internal Action onComplete;

    public int id { get; internal set; }

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }

    public LTDescr setDelay(float seconds) { delay = seconds; return this; }

    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    static float Pow(float x, float p) { return (float)Math.Pow(x, p); }

    /// <summary>The eased fraction of the tween at t (0..1).</summary>
    internal float Eased(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeOutQuad: return t * (2f - t);
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case LeanTweenType.easeOutCubic: return 1f - Pow(1f - t, 3f);
            case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * Pow(1f - t, 3f);
            case LeanTweenType.easeOutQuint: return 1f - Pow(1f - t, 5f);
            case LeanTweenType.easeOutExpo: return t >= 1f ? 1f : 1f - Pow(2f, -10f * t);
            default: return t;
        }
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static int lastId;

    static LeanTween() { EngineLoop.Frame += Update; }

    /// <summary>Makes sure tweens run on the frame loop.</summary>
    public static void init() { }

    /// <summary>Tweens a number from one value to another, handing each step to the callback.</summary>
    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        LTDescr d = value(gameObject, from, to, time);
        d.apply = callOnUpdate;
        return d;
    }

    /// <summary>Tweens a number; setOnUpdate receives each step.</summary>
    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        var d = new LTDescr { target = gameObject, from = from, to = to, time = time, id = ++lastId };
        tweens.Add(d);
        return d;
    }

    /// <summary>Turns the object from its rotation when the tween starts to the given euler angles.</summary>
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        LTDescr d = value(gameObject, 0f, 1f, time);
        Quaternion start = Quaternion.identity;
        d.begin = () => start = gameObject.transform.rotation;
        d.apply = t => gameObject.transform.rotation = Quaternion.Slerp(start, Quaternion.Euler(to), t);
        return d;
    }

    /// <summary>Moves the object's z from where it is when the tween starts.</summary>
    public static LTDescr moveZ(GameObject gameObject, float to, float time)
    {
        LTDescr d = value(gameObject, 0f, to, time);
        d.begin = () => d.from = gameObject.transform.position.z;
        d.apply = z =>
        {
            Vector3 p = gameObject.transform.position;
            gameObject.transform.position = new Vector3(p.x, p.y, z);
        };
        return d;
    }

    public static bool isTweening(int uniqueId) { return tweens.Exists(d => d.id == uniqueId); }

    /// <summary>Stops the tween without completing it.</summary>
    public static void cancel(int uniqueId) { tweens.RemoveAll(d => d.id == uniqueId); }

    /// <summary>Advances every tween by the frame's time: after its delay, applies the eased value and calls
    /// onUpdate; at the end, onComplete. A tween whose object is destroyed is dropped.</summary>
    static void Update()
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (!tweens.Contains(d)) continue;
            if (d.target == null)
            {
                tweens.Remove(d);
                continue;
            }
            d.passed += Time.deltaTime;
            if (d.passed < d.delay) continue;
            try
            {
                if (!d.begun)
                {
                    d.begun = true;
                    d.begin?.Invoke();
                }
                float t = d.time > 0f ? Mathf.Clamp01((d.passed - d.delay) / d.time) : 1f;
                float v = d.from + (d.to - d.from) * d.Eased(t);
                d.apply?.Invoke(v);
                d.onUpdate?.Invoke(v);
                if (t < 1f) continue;
                tweens.Remove(d);
                d.onComplete?.Invoke();
            }
            catch (Exception e)
            {
                tweens.Remove(d);
                Debug.LogException(e);
            }
        }
    }
}
