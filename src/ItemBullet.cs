/*
 * On pickup, copies the item's sprite into a temporary object under the main UI, at the item's
 * screen position. That sprite tweens to a fixed UI point in 0.4 s and then shrinks over 0.35 s.
 * When the move ends, Content bullets are added to every weapon the car has.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// 子弹量道具
/// </summary>
public class ItemBullet : ItemBase {

    public float Content;
    private float famat;
    
    protected override void ItemFeature(CarBase car) {
        base.ItemFeature(car);

        GameObject bulletSpr = new GameObject("bulletSprite");
        bulletSpr.transform.parent = CInstance<GameManager>.GetInstance().uiMain.transform;
        SpriteRenderer bulletImg = bulletSpr.AddComponent<SpriteRenderer>();
        bulletImg.sortingOrder = 120;
        bulletImg.sprite = transform.GetComponentInChildren<SpriteRenderer>().sprite;
        bulletSpr.layer = LayerMask.NameToLayer(DefineLayerName.UILayerName);
        bulletSpr.transform.localScale = Vector3.one * 35;

        Vector3 uiLocation = CInstance<BattleFieldManager>.GetInstance().MainCamera.SelfCamera.WorldToScreenPoint(transform.position);
        uiLocation.z = 0;
        Vector3 vPoint = UICamera.currentCamera.ScreenToWorldPoint(uiLocation);
        bulletSpr.transform.position = vPoint;

        // The target is a local position under uiMain, so it stays the same on screen wherever the
        // item was.
        bulletSpr.transform.DOLocalMove(new Vector2(-116f, -242.6f), 0.4f).OnComplete(
            delegate() {
                // The sprite is destroyed once the scale tween that follows has shrunk it.
                Destroy(bulletSpr.gameObject, 0.35f);
                bulletSpr.transform.DOScale(0, 0.35f);
                List<WeaponBase> weaponList = car.GetWeapons();
                for (int i = 0; i < weaponList.Count; i++) {

                    // Ammo is added when the move ends, not at pickup; the closure keeps the car
                    // and sprite references until then.
                    weaponList[i].AddBulletStorage(Content, true);
                }
            }
            );
    }
}
