using System;
using UnityEngine;

public static class ScreenExtentions
{
    /// <summary>
    /// Default animation time in seconds
    /// </summary>
    public static float defaultShowTime = 0.5f;
    /// <summary>
    /// Enables panel and set it's alpha to zero. Set alpha equal to one with time showTime
    /// </summary>
    /// <param name="panel">UIPanel</param>
    /// <param name="showDelay">Delay before start in seconds</param>
    /// <param name="showTime">Animation time</param>
    /// <param name="registerInPreloader">Does the action have to be registered in Preloader?</param>
    /// <param name="callback">Callback after finish</param>
    /// <returns>returns UITweener</returns>
    public static UITweener ShowPanelWithAlphaFadeToOne(this UIPanel panel, float showDelay = 0, float showTime = -1, bool registerInPreloader = false, Action callback = null)
    {
        // Returns null when the panel is missing or already active, so callers must handle a null
        // tweener.
        if (panel == null) return null;

        // An already visible panel is left alone, so its alpha is not reset to zero mid-show.
        if (panel.gameObject.activeSelf) return null;

        // A negative time means use defaultShowTime. Zero is kept as an instant tween.
        if (showTime < 0)
            showTime = defaultShowTime;

        string act = string.Empty;
        if (registerInPreloader)
            act = Preloader.instance.RegisterAction();

        panel.gameObject.SetActive(true);
        // Alpha is set to zero before the tween starts so the panel does not flash at full alpha
        // during the delay.
        panel.alpha = 0;
        TweenAlpha alphaTween = TweenAlpha.Begin(panel.gameObject, showTime, 1);
        // recursive makes the alpha tween reach the child widgets as well.
        alphaTween.recursive = true;
        alphaTween.delay = showDelay;
        // TweenAlpha.Begin can reuse an existing tweener on the object. Clearing removes earlier
        // finish handlers so they do not fire again.
        alphaTween.onFinished.Clear();
        alphaTween.onFinished.Add(new EventDelegate(delegate()
        {
                if (registerInPreloader)
                    Preloader.instance.FinishAction(act);
                if (callback != null)
                    callback();
        }));
        return alphaTween;
    }
    /// <summary>
    /// Set panel's alpha to zero with time hideTime
    /// </summary>
    /// <param name="panel">UIPanel</param>
    /// <param name="hideDelay">Delay before start in seconds</param>
    /// <param name="hideTime">Animation time</param>
    /// <param name="callback">Callback after finish</param>
    /// <returns>returns UITweener</returns>
    public static UITweener DisableWithAlphaFadeToZero(this UIPanel panel, float hideDelay = 0, float hideTime = 0.5f, Action callback = null)
    {
        if (panel == null) return null;

        TweenAlpha alphaTween = TweenAlpha.Begin(panel.gameObject, hideTime, 0);
        alphaTween.recursive = true;
        alphaTween.delay = hideDelay;
        alphaTween.onFinished.Clear();
        // The callback runs before the panel is deactivated, so it still sees an active panel.
        alphaTween.onFinished.Add(new EventDelegate(delegate()
        {
            if (callback != null)
                    callback();
            panel.gameObject.SetActive(false);
        }));
        return alphaTween;
    }
    /// <summary>
    /// Set UIWidget's alpha equal to zero with time showTime
    /// </summary>
    /// <param name="w">UIWidget</param>
    /// <param name="hideDelay">Delay before start in seconds</param>
    /// <param name="hideTime">Animation time</param>
    /// <param name="callback">Callback after finish</param>
    public static void DisableWithAlphaFadeToZero(this UIWidget w, float hideDelay, float hideTime, Action callback)
    {
        if (w == null) return;

        // Unlike the panel version, this tween is not set to recursive.
        UITweener alphaTween = TweenAlpha.Begin(w.gameObject, hideTime, 0);
        alphaTween.delay = hideDelay;
        alphaTween.onFinished.Clear();
        alphaTween.onFinished.Add(new EventDelegate(delegate()
        {
            if (callback != null)
                callback();
            w.gameObject.SetActive(false);
        }));
    }
    /// <summary>
    /// Set UIWidget's alpha from zero to one with time showTime
    /// </summary>
    /// <param name="w">UIWidget</param>
    /// <param name="showDelay">Delay before start in seconds</param>
    /// <param name="showTime">Animation time</param>
    /// <param name="callback">Callback after finish</param>
    public static void EnableWithAlphaFadeToOne(this UIWidget w, float showDelay, float showTime, Action callback)
    {
        if (w == null) return;

        w.gameObject.SetActive(true);
        UITweener alphaTween = TweenAlpha.Begin(w.gameObject, showTime, 1);
        alphaTween.delay = showDelay;
        alphaTween.onFinished.Clear();
        alphaTween.onFinished.Add(new EventDelegate(delegate() {
            if (callback != null) callback();
        }));
    }

    public static void DisableWithAlphaFadeToZero(this UISlider w, float hideDelay, float hideTime)
    {
        if (w == null) return;

        // Fades each direct child widget. Every child's finish deactivates the whole slider, so
        // the first fade to end hides it.
        foreach (Transform t in w.transform)
        {
            // Assumes every child carries a UIWidget.
            var widget = t.GetComponent<UIWidget>();
            widget.DisableWithAlphaFadeToZero(hideDelay, hideTime, () => w.gameObject.SetActive(false));
        }
    }

    /// <summary>
    /// Upcast helpers so labels and sprites can call the UIWidget overloads explicitly.
    /// </summary>
    public static UIWidget widget(this UILabel label)
    {
        return label;
    }

    public static UIWidget widget(this UISprite sprite)
    {
        return sprite;
    }
}
