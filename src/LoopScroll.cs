using System;
using UnityEngine;

/// <summary>
/// Horizontal scroller over Count items that uses only its three child slots. OnIndex is the item
/// in focus; the slots, in ring order from First, hold the items around it. Moving the focus past
/// the middle recycles the slot at the far end: ChangeLeft gets the left slot, now on the right,
/// when scrolling to the next item; ChangeRight gets the right slot, now on the left, when
/// scrolling back. Clicking a side slot or dragging moves the focus one item.
/// </summary>
public class LoopScroll : MonoBehaviour
{
    public Action<Transform> ChangeLeft;
    public Action<Transform> ChangeRight;
    public Action<int> Change;
    /// <summary>
    /// Child index of the leftmost slot.
    /// </summary>
    [HideInInspector]
    public int First;
    [HideInInspector]
    public int OnIndex;
    public int Count = 50;
    public float Spacing = 400f;
    /// <summary>
    /// Drag distance that moves the focus one item.
    /// </summary>
    public float DragStep = 100f;
    float DragSum;

    void Start()
    {
        for (int i = 0; i < 3; i++)
        {
            UIEventListener.Get(transform.GetChild(i).gameObject).onClick = _OnClickItem;
            UIEventListener.Get(transform.GetChild(i).gameObject).onDrag = _OnDragItem;
            UIEventListener.Get(transform.GetChild(i).gameObject).onPress = _OnPressItem;
        }
    }

    /// <summary>
    /// Focuses the given item without recycling; the caller fills the slots from First.
    /// </summary>
    public void SetByOnIndex(int index)
    {
        OnIndex = index;
        First = 0;
        _Layout();
    }

    public void Next()
    {
        if (OnIndex >= Count - 1)
        {
            return;
        }
        OnIndex++;
        if (OnIndex >= 2 && OnIndex <= Count - 2)
        {
            Transform item = transform.GetChild(First);
            First = (First + 1) % 3;
            if (ChangeLeft != null) ChangeLeft(item);
        }
        _Layout();
    }

    public void Prev()
    {
        if (OnIndex <= 0)
        {
            return;
        }
        OnIndex--;
        if (OnIndex >= 1 && OnIndex <= Count - 3)
        {
            First = (First + 2) % 3;
            if (ChangeRight != null) ChangeRight(transform.GetChild(First));
        }
        _Layout();
    }

    void _OnClickItem(GameObject go)
    {
        int child = 0;
        while (child < 2 && transform.GetChild(child) != go.transform)
        {
            child++;
        }
        int ringPos = (child - First + 3) % 3;
        if (ringPos > _FocusPos())
        {
            Next();
        }
        else if (ringPos < _FocusPos())
        {
            Prev();
        }
    }

    // A new touch starts a new drag.
    void _OnPressItem(GameObject go, bool pressed)
    {
        DragSum = 0;
    }

    void _OnDragItem(GameObject go, Vector2 delta)
    {
        DragSum += delta.x;
        if (DragSum <= -DragStep)
        {
            DragSum = 0;
            Next();
        }
        else if (DragSum >= DragStep)
        {
            DragSum = 0;
            Prev();
        }
    }

    /// <summary>
    /// Ring position of the focused item: the left slot at the first item, the right slot at the
    /// last, otherwise the middle.
    /// </summary>
    int _FocusPos()
    {
        if (OnIndex <= 0) return 0;
        if (OnIndex >= Count - 1) return 2;
        return 1;
    }

    void _Layout()
    {
        for (int i = 0; i < 3; i++)
        {
            Transform item = transform.GetChild((First + i) % 3);
            Vector3 pos = item.localPosition;
            pos.x = (i - _FocusPos()) * Spacing;
            item.localPosition = pos;
        }
        if (Change != null) Change(OnIndex);
    }
}
