/*
 * Adds Content nitrogen to the car and plays the N2O reminder above it.
 */
using UnityEngine;

public class ItemNitrogen : ItemBase {

    public float Content;
    protected override void ItemFeature(CarBase car) {
        base.ItemFeature(car);
        car.AddNitrogen(Content, true);

        SetItemAnimator(car, "N2O");
    }

}
