// Stands in for the LeanTween tweening library: a working replacement driven by game time.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    linear, easeOutBack, easeInOutBack, easeInOutBounce
}

public class LTDescr
{
    internal GameObject obj;
    internal Func<Vector3> get;
    internal Action<Vector3> set;
    internal Vector3 from, to;
    internal float time, delay, elapsed;
    internal int loops;
    internal bool started, done, angle;
    internal LeanTweenType ease;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType type)
    {
        ease = type;
        return this;
    }

    public LTDescr setLoopPingPong(int loops)
    {
        this.loops = loops;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        Engine.OnFrame += Advance;
    }

    public static LTDescr scale(GameObject obj, Vector3 to, float time)
    {
        Transform t = obj.transform;
        return Add(obj, to, time, () => t.localScale, v => t.localScale = v);
    }

    public static LTDescr move(GameObject obj, Vector3 to, float time)
    {
        Transform t = obj.transform;
        return Add(obj, to, time, () => t.position, v => t.position = v);
    }

    public static LTDescr rotateZ(GameObject obj, float to, float time)
    {
        Transform t = obj.transform;
        LTDescr d = Add(obj, new Vector3(to, 0, 0), time, () => new Vector3(t.eulerAngles.z, 0, 0), v =>
        {
            Vector3 e = t.eulerAngles;
            e.z = v.x;
            t.eulerAngles = e;
        });
        d.angle = true;
        return d;
    }

    public static void cancel(GameObject obj)
    {
        tweens.RemoveAll(d => d.obj == obj);
    }

    static LTDescr Add(GameObject obj, Vector3 to, float time, Func<Vector3> get, Action<Vector3> set)
    {
        LTDescr d = new LTDescr { obj = obj, to = to, time = time, get = get, set = set };
        if (time <= 0)
        {
            set(to);
            d.done = true;
        }
        tweens.Add(d);
        return d;
    }

    static void Advance()
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (!tweens.Contains(d))
                continue;
            if (!d.obj)
            {
                tweens.Remove(d);
                continue;
            }
            float dt = Time.deltaTime;
            if (d.delay > 0)
            {
                d.delay -= dt;
                if (d.delay > 0)
                    continue;
                dt = -d.delay;
            }
            if (!d.started)
            {
                d.started = true;
                d.from = d.get();
                // Turn the short way round, as eulerAngles come back within 0..360.
                if (d.angle)
                    d.from.x = d.to.x - ((d.to.x - d.from.x) % 360 + 540) % 360 + 180;
            }
            d.elapsed += dt;
            int legs = d.loops > 0 ? 2 * d.loops : 1;
            if (d.done || d.elapsed >= d.time * legs)
            {
                if (!d.done)
                    d.set(legs == 1 ? d.to : d.from);
                tweens.Remove(d);
                if (d.onComplete != null)
                    d.onComplete();
                continue;
            }
            int leg = (int)(d.elapsed / d.time);
            float p = d.elapsed / d.time - leg;
            if (leg % 2 == 1)
                p = 1 - p;
            d.set(d.from + (d.to - d.from) * Ease(d.ease, p));
        }
    }

    static float Ease(LeanTweenType type, float p)
    {
        const float c = 1.70158f, c2 = c * 1.525f;
        switch (type)
        {
            case LeanTweenType.easeOutBack:
                p -= 1;
                return 1 + p * p * ((c + 1) * p + c);
            case LeanTweenType.easeInOutBack:
                return p < 0.5f
                    ? 2 * p * 2 * p * ((c2 + 1) * 2 * p - c2) / 2
                    : ((2 * p - 2) * (2 * p - 2) * ((c2 + 1) * (2 * p - 2) + c2) + 2) / 2;
            case LeanTweenType.easeInOutBounce:
                // A smoothstep curve stands in here, easing in and out without any bounce, unlike
                // LeanTween's easeInOutBounce.
                return p * p * (3 - 2 * p);
            default:
                return p;
        }
    }
}
