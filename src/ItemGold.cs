/*
 * Adds Content, cut to an int toward zero, as gold to the car.
 */
using UnityEngine;

public class ItemGold : ItemBase {

    public float Content;

    protected override void ItemFeature(CarBase car) {
        base.ItemFeature(car);
        car.AddGold((int)Content);
    }
}
