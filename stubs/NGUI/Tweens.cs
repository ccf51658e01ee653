// Stand-in for NGUI 3.0 (Tasharen Entertainment): UITweener and TweenPosition. A tween moves its value
// from `from` to `to` over `duration` as Time advances in Update, then turns itself off.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;

    float mFactor;
    int mDirection = 1;

    void Update()
    {
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        mFactor = Mathf.Clamp01(mFactor + step * mDirection);
        OnUpdate(mFactor);
        if ((mDirection > 0 && mFactor >= 1f) || (mDirection < 0 && mFactor <= 0f)) enabled = false;
    }

    /// <summary>Back to the start of the current direction, showing the start value.</summary>
    public void Reset()
    {
        mFactor = mDirection > 0 ? 0f : 1f;
        OnUpdate(mFactor);
    }

    /// <summary>Plays from where it is towards `to`.</summary>
    public void PlayForward()
    {
        mDirection = 1;
        enabled = true;
    }

    /// <summary>Shows the value at factor (0 is from, 1 is to).</summary>
    protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = from + (to - from) * factor;
    }
}
