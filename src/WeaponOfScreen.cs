/*
 * Overrides bullet creation so each shot spawns a screen bullet under the follow-camera layer, at
 * the player car's position plus OffsetWithPlayer, with the configured attack. The base class's
 * force percent, layer and direction steps are not applied here.
 */
using UnityEngine;

public class WeaponOfScreen : WeaponBase
{

    [Tooltip("相对于目标汽车的偏移")]
    public Vector2 OffsetWithPlayer = new Vector2(6, 15);

    protected override void CreateBullet(Vector3 LimitDir)
    {

        //没有武器预设体 进行处理
        if (BulletObj == null) return;

        BulletStorageCount--;
        GameObject TempBullet = CInstance<PrefabRetrieveManager>.GetInstance().GetGameObject(BulletObj.name);
        if (TempBullet == null)
        {
            TempBullet = GameObject.Instantiate(BulletObj);
            TempBullet.transform.parent = BattleFieldManager.GetInstance().GetFollowCameraLayer();
        }
        BulletOfScreen TempSpecBullet = TempBullet.GetComponent<BulletOfScreen>();
        // The spawn point uses the player car, whichever car carries this weapon.
        Transform PlayerTransform = BattleFieldManager.GetInstance().PlayerCar.transform;
        // Example: player at (10, 2) with the default offset (6, 15) spawns at (16, 17).
        Vector2 SpawnPos = new Vector2(PlayerTransform.position.x, PlayerTransform.position.y) + OffsetWithPlayer;
        TempSpecBullet.Init(SpawnPos.x, SpawnPos.y);

        TempSpecBullet.Attack = Config.Attack;
        // The HUD's ammo count follows this weapon too (WeaponBase refreshes it in _ResetValue).
        if (SelfCar)
        {
            SelfCar.ChangeBulletDisplay(BulletStorageCount, Config.BulletStorage, Config.Frequency);
        }



    }


}
