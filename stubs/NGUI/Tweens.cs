// Stand-in for NGUI 3.0 (Tasharen): UITweener and the position, scale, alpha and volume tweens.
using System.Collections.Generic;
using UnityEngine;

// Moves tweenFactor from 0 to 1 over duration seconds of game time (after delay), then disables itself and runs onFinished.
public abstract class UITweener : MonoBehaviour
{
    public float delay = 0f;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted = false;
    float mStartTime = 0f;
    float mFactor = 0f;

    public float tweenFactor
    {
        get { return mFactor; }
        set { mFactor = Mathf.Clamp01(value); }
    }

    void Update()
    {
        float time = Time.time;
        if (!mStarted)
        {
            mStarted = true;
            mStartTime = time + delay;
        }
        if (time < mStartTime)
            return;

        mFactor += (duration > 0f ? 1f / duration : 1000f) * Time.deltaTime;
        if (duration == 0f || mFactor >= 1f)
        {
            mFactor = 1f;
            Sample(1f, true);
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
        else
            Sample(mFactor, false);
    }

    public void Sample(float factor, bool isFinished)
    {
        // The clamped factor goes straight to OnUpdate, so every tween here is linear. NGUI's
        // Sample also runs the factor through the tween's method and animationCurve, and this stub
        // has neither.
        OnUpdate(Mathf.Clamp01(factor), isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    // Reuses the tween already on go (or adds one) and restarts it. A zero duration applies the end value at once;
    // onFinished then runs in the next Update.
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
            comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.enabled = true;
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 position
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        position = from * (1f - factor) + to * factor;
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
        comp.from = comp.position;
        comp.to = pos;
        // NGUI also sets enabled to false here after sampling, so a zero-length tween there never
        // reaches Update or onFinished. This stub leaves the tween enabled, and the same holds for
        // the other Begin methods below.
        if (duration <= 0f)
            comp.Sample(1f, true);
        return comp;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 scale
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        scale = from * (1f - factor) + to * factor;
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = UITweener.Begin<TweenScale>(go, duration);
        comp.from = comp.scale;
        comp.to = scale;
        if (duration <= 0f)
            comp.Sample(1f, true);
        return comp;
    }
}

// Fades the UIPanel or UIWidget on its object; with recursive (a project addition) every panel and widget below as well.
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    public bool recursive = false;

    public float alpha
    {
        get
        {
            UIPanel panel = GetComponent<UIPanel>();
            if (panel != null)
                return panel.alpha;
            UIWidget widget = GetComponent<UIWidget>();
            return widget != null ? widget.alpha : 1f;
        }
        set
        {
            UIPanel panel = GetComponent<UIPanel>();
            UIWidget widget = GetComponent<UIWidget>();
            if (panel != null)
                panel.alpha = value;
            else if (widget != null)
                widget.alpha = value;

            if (recursive)
            {
                foreach (UIPanel p in GetComponentsInChildren<UIPanel>(true))
                    p.alpha = value;
                foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
                    w.alpha = value;
            }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        alpha = Mathf.Lerp(from, to, factor);
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
        comp.from = comp.alpha;
        comp.to = alpha;
        if (duration <= 0f)
            comp.Sample(1f, true);
        return comp;
    }
}

// Fades the volume of the AudioSource on its object.
public class TweenVolume : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float volume
    {
        get
        {
            AudioSource source = GetComponent<AudioSource>();
            return source != null ? source.volume : 0f;
        }
        set
        {
            AudioSource source = GetComponent<AudioSource>();
            if (source != null)
                source.volume = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        volume = Mathf.Lerp(from, to, factor);
    }

    public static TweenVolume Begin(GameObject go, float duration, float targetVolume)
    {
        TweenVolume comp = UITweener.Begin<TweenVolume>(go, duration);
        comp.from = comp.volume;
        comp.to = targetVolume;
        if (duration <= 0f)
            comp.Sample(1f, true);
        return comp;
    }
}
