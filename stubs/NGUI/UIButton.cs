// Stand-in for NGUI's UIWidgetContainer, UIButtonColor, UIButton, UIEventListener and UIDragDropItem
// (NGUI is not here; see README). They answer the event messages (OnPress, OnClick, OnDrag...) that
// NGUI's UICamera sends; here the console player sends them.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Buttons, colour changers, listeners and drag items react to the OnPress, OnClick and OnDrag
/// messages sent to their object. UIButton runs its onClick list with UIButton.current set.
/// UIButtonColor recolours its target widget for the current state, and the hover state keeps the
/// default colour.
/// </summary>
public abstract class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public GameObject tweenTarget;
    public Color pressed = new Color(0.72f, 0.72f, 0.72f, 1f);
    public Color disabledColor = Color.gray;

    protected State mState = State.Normal;
    protected Color mDefaultColor = Color.white;
    bool mInitDone;

    // The target widget's own colour is the default one, taken the first time it is needed.
    UIWidget Target()
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        UIWidget w = go.GetComponent<UIWidget>();
        if (!mInitDone) { mInitDone = true; if (w != null) mDefaultColor = w.color; }
        return w;
    }

    public Color defaultColor
    {
        get { Target(); return mDefaultColor; }
        set { Target(); mDefaultColor = value; SetState(mState, true); }
    }

    public State state { get { return mState; } set { SetState(value, false); } }

    public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

    /// <summary>
    /// This stub ignores the instant argument and sets the colour at once, where NGUI fades it with
    /// a TweenColor unless instant is true.
    /// </summary>
    public virtual void SetState(State state, bool instant)
    {
        UIWidget w = Target();
        mState = state;
        if (w == null) return;
        w.color = state == State.Pressed ? pressed : state == State.Disabled ? disabledColor : mDefaultColor;
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false);
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    bool mOff;

    // Clickable while the component is enabled and its collider (if it has one) is on.
    public override bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider c = GetComponent<Collider>();
            return c != null ? c.enabled : !mOff;
        }
        set
        {
            Collider c = GetComponent<Collider>();
            if (c != null) c.enabled = value;
            mOff = !value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    // True when a touch cannot reach the button at all (its collider is off).
    internal bool blocked
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return c != null ? !c.enabled : mOff;
        }
    }

    protected virtual void OnClick()
    {
        if (current == null && isEnabled)
        {
            current = this;
            try { EventDelegate.Execute(onClick); }
            finally { current = null; }
        }
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public VectorDelegate onDrag;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

public class UIDragDropItem : MonoBehaviour
{
    bool mDragging;

    protected virtual void OnDragStart()
    {
        if (!enabled || mDragging) return;
        mDragging = true;
        OnDragDropStart();
    }

    protected virtual void OnDrag(Vector2 delta)
    {
        if (mDragging && enabled) OnDragDropMove(delta);
    }

    protected virtual void OnDragEnd()
    {
        if (!mDragging) return;
        mDragging = false;
        // The surface is always null in this stub; NGUI passes the object under the touch.
        OnDragDropRelease(null);
    }

    protected virtual void OnDragDropStart() { }

    protected virtual void OnDragDropMove(Vector2 delta)
    {
        transform.localPosition += new Vector3(delta.x, delta.y, 0f);
    }

    protected virtual void OnDragDropRelease(GameObject surface) { OnDragDropEnd(); }

    protected virtual void OnDragDropEnd() { }
}
