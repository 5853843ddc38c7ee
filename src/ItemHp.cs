/*
 * Heals the car by Content and plays the HP reminder above it.
 */
using UnityEngine;

public class ItemHp : ItemBase {

    public float Content;

    protected override void ItemFeature(CarBase car) {
        base.ItemFeature(car);
        car.AddHp(Content, true);

        SetItemAnimator(car, "HP");
    }

}
