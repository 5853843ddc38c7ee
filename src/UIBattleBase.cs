/*
 * Base class for battle screens that turns NGUI press events into touch-down, held and touch-up
 * hooks. InitButtonEvent routes the onPress of every child UIButton, inactive ones included, to
 * ButtonPress. ButtonPress calls _TouchDown and records the object as held; on release it removes
 * the object and calls _TouchUp. While an object is held, Update calls _LongTouch on it once per
 * frame. This continues until release or RemoveForLongTouch.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIBattleBase : UIBase
{
    public List<UIButton> buttonList = new List<UIButton>();

    private List<GameObject> longTouchList = new List<GameObject>();

    protected virtual void Awake()
    {
        // Subclasses get BeforAwake first and then _GetUI to look up their widgets.
        BeforAwake();
        _GetUI();
    }

    protected override void InitButtonEvent()
    {
        // Passing true also gathers buttons on inactive children, so they respond once they are
        // shown.
        UIButton[] uiButtonList = gameObject.GetComponentsInChildren<UIButton>(true);

        // With no buttons the method returns early and the held list is not cleared.
        if (uiButtonList.Length <= 0) { return; }

        foreach (UIButton button in uiButtonList)
        {
            UIEventListener.Get(button.gameObject).onPress = ButtonPress;
            buttonList.Add(button);
        }

        longTouchList.Clear();
    }

    private void ButtonPress(GameObject go, bool state)
    {
        if (state)
        {
            _TouchDown(go);
            longTouchList.Add(go);
        }
        else
        {
            // The held entry is removed before _TouchUp runs, so the hook no longer sees the
            // button as held.
            RemoveForLongTouch(go);
            _TouchUp(go);
        }
    }

    public virtual void Update()
    {
        for (int i = 0; i < longTouchList.Count; i++)
        {
            _LongTouch(longTouchList[i]);
        }
    }

    public void RemoveForLongTouch(GameObject go)
    {
        if (longTouchList.Contains(go))
        {
            longTouchList.Remove(go);
        }
    }

    /// <summary>
    /// Removes the first held object with this name; an unknown name does nothing.
    /// </summary>
    public void RemoveForLongTouch(string name)
    {
        GameObject go = null;
        foreach (GameObject _go in longTouchList)
        {
            if (_go.name == name) { go=_go; break; }
        }
        if (go != null) { RemoveForLongTouch(go); }
    }

    protected virtual void _TouchDown(GameObject go) { }

    protected virtual void _LongTouch(GameObject go) { }

    protected virtual void _TouchUp(GameObject go) { }

    protected virtual void _GetUI() { }

    /// <summary>
    /// When several buttons share a name, the last one in buttonList wins; with no match the result
    /// is null.
    /// </summary>
    public UIButton GetButtonByName(string name) {
        UIButton result=null;

        foreach (UIButton button in buttonList)
        {
            if (name == button.name)
            {
                result = button;
            }
        }

        return result;
    }
}
