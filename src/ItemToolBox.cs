/*
 * Pickup does only what the base class does: effect, sound and return to the pool.
 */
using UnityEngine;

public class ItemToolBox : ItemBase {

    protected override void ItemFeature(CarBase car) {
        base.ItemFeature(car);
    }
}
