/*
 * Fades a uGUI Graphic's alpha using UITweener's easing and timing. Begin starts a fade from the
 * current alpha.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tweens the alpha of the uGUI graphic on the object.
/// </summary>
public class UGUITweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float value
    {
        // Both accessors look up the Graphic on every call and throw NullReferenceException when
        // the object has none.
        get { return GetComponent<Graphic>().color.a; }
        set
        {
            Graphic graphic = GetComponent<Graphic>();
            Color c = graphic.color;
            c.a = value;
            graphic.color = c;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    public static UGUITweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        UGUITweenAlpha comp = UITweener.Begin<UGUITweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        // A zero or negative duration applies the end alpha at once and stops the tween.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
