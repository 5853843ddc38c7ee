/*
 * A draggable control that steers the player car's fire: dragging it more than 20 right or left of
 * its starting x turns fire on with direction 1 or -1, and inside that band turns it off. While
 * dragging, x is clamped to 75 either side of the start and y is held at its value when the drag
 * began; releasing snaps it back and stops fire.
 */
using UnityEngine;

public class MyDropItem : UIDragDropItem
{
    private Vector3 OffsetLimitV3;
    private float OffsetY;
    private float OffsetX;

    void Start()
    {
        OffsetX = transform.localPosition.x;
    }

    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();

        OffsetY = transform.localPosition.y;

    }

    protected override void OnDragDropMove(Vector2 delta)
    {
        base.OnDragDropMove(delta);

        _LimitOffset();

        Vector3 m_pos = transform.localPosition;

        // Example: with OffsetX 100, x 130 gives direction 1, x 70 gives -1 and x 110 turns fire
        // off; x 200 is first clamped to 175 by _LimitOffset.
        if (m_pos.x > 20 + OffsetX)
        {
            CInstance<BattleFieldManager>.GetInstance().PlayerCar.ChangeFire(true, 1);
        }
        else if (m_pos.x < -20 + OffsetX)
        {
            CInstance<BattleFieldManager>.GetInstance().PlayerCar.ChangeFire(true, -1);
        }
        else
        {
            CInstance<BattleFieldManager>.GetInstance().PlayerCar.ChangeFire(false, 1);
        }
    }

    protected override void OnDragDropEnd()
    {
        base.OnDragDropEnd();
        _Reset();

    }


    /// <summary>
    /// 限制偏移量
    /// </summary>
    private void _LimitOffset()
    {
        OffsetLimitV3 = transform.localPosition;

        if (OffsetLimitV3.x > 75 + OffsetX)
        {
            OffsetLimitV3.x = 75 + OffsetX;
        }
        else if (OffsetLimitV3.x < -75 + OffsetX)
        {
            OffsetLimitV3.x = -75 + OffsetX;
        }

        OffsetLimitV3.y = OffsetY;

        transform.localPosition = OffsetLimitV3;
    }


    private void _Reset()
    {

        OffsetLimitV3.x = OffsetX;
        OffsetLimitV3.y = OffsetY;

        transform.localPosition = OffsetLimitV3;
        CInstance<BattleFieldManager>.GetInstance().PlayerCar.ChangeFire(false, 1);
    }


}
