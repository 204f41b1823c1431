// Stand-in for the NGUI tweening classes (UITweener, TweenPosition, TweenAlpha, TweenTransform,
// EventDelegate): small real tweens driven by Update on unscaled time, as NGUI's default.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public bool oneShot;
    private readonly Callback callback;

    public EventDelegate(Callback call)
    {
        callback = call;
    }

    public void Execute()
    {
        if (callback != null)
        {
            callback();
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, callback, false);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        // Each call adds a new entry, whereas NGUI's EventDelegate.Add returns the existing entry
        // when the same callback is already in the list.
        EventDelegate added = new EventDelegate(callback);
        added.oneShot = oneShot;
        list.Add(added);
        return added;
    }

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        Add(list, callback);
    }

    /// <summary>
    /// Runs each delegate once; one-shot delegates are removed after they run.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate del in list.ToArray())
        {
            del.Execute();
            if (del.oneShot)
            {
                list.Remove(del);
            }
        }
    }
}

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }

    public Method method = Method.Linear;
    public AnimationCurve animationCurve;
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    private float factor;
    private float direction = 1f;

    public float tweenFactor
    {
        get { return factor; }
        set { factor = Mathf.Clamp01(value); }
    }

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp.duration = duration;
        comp.factor = 0f;
        comp.direction = 1f;
        comp.enabled = true;
        return comp;
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    public void Play(bool forward)
    {
        direction = forward ? 1f : -1f;
        // Here the tween starts moving only on the next Update, whereas NGUI's Play also runs
        // Update at once, so its first step lands in the same call.
        enabled = true;
    }

    public void ResetToBeginning()
    {
        factor = direction < 0f ? 1f : 0f;
        Sample(factor, false);
    }

    public void AddOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Add(onFinished, del);
    }

    public void SetOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Set(onFinished, del);
    }

    /// <summary>
    /// Applies the easing method and the curve to the factor, then the tween's value.
    /// </summary>
    public void Sample(float factor, bool isFinished)
    {
        float value = Mathf.Clamp01(factor);
        if (method == Method.EaseIn)
        {
            value = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - value));
        }
        else if (method == Method.EaseOut)
        {
            value = Mathf.Sin(0.5f * Mathf.PI * value);
        }
        else if (method == Method.EaseInOut)
        {
            value = value - Mathf.Sin(value * 2f * Mathf.PI) / (2f * Mathf.PI);
        }
        OnUpdate(animationCurve != null ? animationCurve.Evaluate(value) : value, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>
    /// At the end the tween disables itself, then runs onFinished; delegates added meanwhile
    /// wait for the next end.
    /// </summary>
    private void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        factor += (duration > 0f ? delta / duration : 1f) * direction;
        if (duration <= 0f || factor >= 1f || factor <= 0f)
        {
            factor = Mathf.Clamp01(factor);
            Sample(factor, true);
            enabled = false;
            List<EventDelegate> finished = onFinished;
            onFinished = new List<EventDelegate>();
            EventDelegate.Execute(finished);
            finished.AddRange(onFinished);
            onFinished = finished;
        }
        else
        {
            Sample(factor, false);
        }
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localPosition = from * (1f - factor) + to * factor;
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
        comp.from = go.transform.localPosition;
        comp.to = pos;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}

/// <summary>
/// Fades the alpha of the object's sprite renderer.
/// </summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float value
    {
        // Only a SpriteRenderer on the object is faded here, and without one the accessors throw.
        // NGUI's TweenAlpha also fades NGUI widgets.
        get { return GetComponent<SpriteRenderer>().color.a; }
        set
        {
            SpriteRenderer sprite = GetComponent<SpriteRenderer>();
            Color c = sprite.color;
            c.a = value;
            sprite.color = c;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}

/// <summary>
/// Moves and scales the object from one transform's placement to another's.
/// </summary>
public class TweenTransform : UITweener
{
    public Transform from;
    public Transform to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        // Position and scale are blended but rotation is left as it is, unlike NGUI's
        // TweenTransform, which also turns the object between the two rotations.
        if (from != null && to != null)
        {
            transform.position = Vector3.LerpUnclamped(from.position, to.position, factor);
            transform.localScale = Vector3.LerpUnclamped(from.localScale, to.localScale, factor);
        }
    }

    public static TweenTransform Begin(GameObject go, float duration, Transform from, Transform to)
    {
        TweenTransform comp = UITweener.Begin<TweenTransform>(go, duration);
        comp.from = from;
        comp.to = to;
        return comp;
    }
}
