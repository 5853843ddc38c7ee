// Stand-in for NGUI's UITweener, TweenAlpha and TypewriterEffect (NGUI is not here; see README):
// they run frame by frame over their time and then call onFinished.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// After its delay, each tween moves forward from Update and passes the clamped factor to OnUpdate.
/// At the end it disables itself and runs onFinished with UITweener.current set. TypewriterEffect
/// reveals a label's text over real time.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public static UITweener current;

    public float delay = 0f;
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor;
    float mDirection = 1f;
    float mWaited;
    bool mStarted;

    // While enabled the tween advances; once at its end it disables itself and runs onFinished.
    protected virtual void Update()
    {
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!mStarted) { mStarted = true; mWaited = 0f; dt = 0f; }
        if (mWaited < delay) { mWaited += dt; return; }
        // Progress here is linear, with no animation curve or looping style as NGUI's tweener has,
        // and a zero duration finishes in one step.
        mFactor += duration > 0f ? mDirection * dt / duration : mDirection;
        bool done = duration <= 0f || (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f);
        mFactor = Mathf.Clamp01(mFactor);
        OnUpdate(mFactor, done);
        if (!done) return;
        enabled = false;
        current = this;
        try { EventDelegate.Execute(onFinished); }
        finally { current = null; }
    }

    public void PlayForward() { Play(true); }

    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        if (!enabled) { enabled = true; mStarted = false; }
        Update();
    }

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        OnUpdate(mFactor, false);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float value
    {
        get { UIRect r = GetComponent<UIRect>(); return r != null ? r.alpha : 1f; }
        set { UIRect r = GetComponent<UIRect>(); if (r != null) r.alpha = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }
}

public class TypewriterEffect : MonoBehaviour
{
    public static TypewriterEffect current;

    public int charsPerSecond = 20;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    string mFullText = "";
    string mShown;
    float mTime;
    bool mActive;
    bool mReset = true;

    void OnEnable() { mReset = true; mActive = true; }

    // Shows the label's text a few letters at a time (in real time); a new text starts it again.
    void Update()
    {
        UILabel label = GetComponent<UILabel>();
        if (label == null) return;
        if (mReset || (mShown != null && label.text != mShown))
        {
            mReset = false;
            mActive = true;
            mFullText = label.text;
            mTime = 0f;
            mShown = "";
            label.text = mShown;
        }
        if (!mActive) return;
        mTime += Time.unscaledDeltaTime;
        int count = Mathf.Min(mFullText.Length, (int)(mTime * Mathf.Max(1, charsPerSecond)));
        mShown = mFullText.Substring(0, count);
        label.text = mShown;
        if (count < mFullText.Length) return;
        mActive = false;
        current = this;
        try { EventDelegate.Execute(onFinished); }
        finally { current = null; }
    }
}
