using UnityEngine;

public class ItemToolBox : ItemBase {

    void Start() {
        // Runs the base effect once at Start with a car built with new, not a car from the scene.
        ItemFeature(new CarBase());
	}

    protected override void ItemFeature(CarBase car) {
        base.ItemFeature(car);
    }
}
