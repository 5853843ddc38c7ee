/*
 * Player-side car type whose Awake only runs the CarBase Awake.
 */
using UnityEngine;

public class PlayerCar : CarBase {

    protected override void Awake()
    {
        base.Awake();
    }
}
