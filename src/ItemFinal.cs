/*
 * The first pickup ends the battle through BattleFieldManager.SetEnd; HadUse blocks later calls
 * until ResetData.
 */
using UnityEngine;

public class ItemFinal : ItemBase {

    protected override void ItemFeature(CarBase car) {
        base.ItemFeature(car);

        if (!HadUse) {
            CInstance<BattleFieldManager>.GetInstance().SetEnd();
            HadUse = true;
        }

    }
}
