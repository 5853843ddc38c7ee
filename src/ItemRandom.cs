/*
 * Gives BattleSkillManager one skill from SkillArray, picked at random with even odds; an empty
 * array gives nothing.
 */
using UnityEngine;

public class ItemRandom : ItemBase {

    public string[] SkillArray;

    public GameObject FollowBullet;
    public GameObject PlaneEffect;

    protected override void ItemFeature(CarBase car) {
        base.ItemFeature(car);

        if (SkillArray.Length > 0) {
            // Range with int bounds excludes the upper value, so the index stays within the array.
            int index = UnityEngine.Random.Range(0, SkillArray.Length);
            CInstance<BattleSkillManager>.GetInstance().AddSkill(SkillArray[index], 1);
        }
    }
}
