// Stands in for NGUI's tweens (UITweener, TweenAlpha, TweenScale): Begin puts the tween on an object;
// it moves its value from the current one to the end linearly over its duration, one step each
// Update, then disables itself.

using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;

    private float _factor;

    /// <summary>
    /// The tween of type T on go, added on first use.
    /// </summary>
    protected static T Get<T>(GameObject go) where T : UITweener
    {
        var tween = go.GetComponent<T>();
        return tween != null ? tween : go.AddComponent<T>();
    }

    /// <summary>
    /// Starts again from the start value; a zero duration jumps to the end at once.
    /// </summary>
    protected void Restart(float newDuration)
    {
        duration = newDuration;
        _factor = 0f;
        enabled = true;
        if (duration <= 0f)
        {
            Finish();
        }
    }

    /// <summary>
    /// Applies the value at factor 0..1 between the start and the end.
    /// </summary>
    protected abstract void OnUpdate(float factor);

    private void Update()
    {
        _factor += duration > 0f ? Time.deltaTime / duration : 1f;
        if (_factor >= 1f)
        {
            Finish();
        }
        else
        {
            OnUpdate(_factor);
        }
    }

    private void Finish()
    {
        _factor = 1f;
        OnUpdate(1f);
        enabled = false;
    }
}

/// <summary>
/// Fades the alpha of the widget or panel on the same object.
/// </summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        var rect = go.GetComponent<UIRect>();
        var tween = Get<TweenAlpha>(go);
        tween.from = rect != null ? rect.alpha : tween.to;
        tween.to = alpha;
        tween.Restart(duration);
        return tween;
    }

    protected override void OnUpdate(float factor)
    {
        var rect = GetComponent<UIRect>();
        if (rect != null)
        {
            rect.alpha = Mathf.Lerp(from, to, factor);
        }
    }
}

/// <summary>
/// Scales the object's transform.
/// </summary>
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        var tween = Get<TweenScale>(go);
        tween.from = go.transform.localScale;
        tween.to = scale;
        tween.Restart(duration);
        return tween;
    }

    protected override void OnUpdate(float factor)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }
}
