/*
 * A weapon that keeps a single laser object and sweeps its head. Each frame it runs the base
 * firing logic, then swings HeadRotater's z angle back and forth. CreateBullet reactivates the one
 * laser instance, or on first use takes it from the pool or instantiates it. It then resets the
 * laser with this weapon as launcher and moves it to the launch point. The getters expose the
 * head's aim direction, angle and fire point for other code.
 */
using UnityEngine;

/// <summary>
/// 激光器发射武器
/// </summary>

public class WeaponLaser : WeaponBase
{
    public Transform HeadRotater;




    private Transform FirePosOnHead;
    private Transform StartPosOnHead;
    private GameObject OnlyLaser;

    private Vector3 RotCache;
    private float RotAddition;

    // Use this for initialization
    void Start()
    {
        FirePosOnHead = HeadRotater.FindChild("FirePos");
        StartPosOnHead = HeadRotater.FindChild("StartPos");
        RotCache = Vector3.zero;
        // The first sweep starts at 5° per second; RotSelf switches to ±10 afterwards.
        RotAddition = 5;

    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
        RotSelf();
    }

    protected override void _FireUpdate()
    {
        base._FireUpdate();
  
    }


    protected override void CreateBullet(Vector3 LimitDir)
    {

        //没有武器预设体 进行处理
        if (OnlyLaser)
        {
            OnlyLaser.SetActive(true);
        }
        else
        {
            if (BulletObj == null) return;
            BulletLaser TempBulletLaser = BulletObj.GetComponent<BulletLaser>();
            if (BulletObj == null || TempBulletLaser == null) return;
            // Ammo drops only when the laser instance is first obtained; later shots just
            // reactivate it.
            BulletStorageCount--;
            OnlyLaser = CInstance<PrefabRetrieveManager>.GetInstance().GetGameObject(BulletObj.name);
            if (OnlyLaser == null)
            {
                OnlyLaser = GameObject.Instantiate(BulletObj);
                OnlyLaser.transform.parent = BattleFieldManager.GetInstance().GetEffectLayer();

            }
        }

        BulletLaser TempFireObj = OnlyLaser.GetComponent<BulletLaser>();
        TempFireObj.SelfLauncher = this;
        // Only the attack is passed; direction and force are zero.
        TempFireObj.ResetData(Vector3.zero, Config.Attack, 0);
        OnlyLaser.transform.position =  LaunchTransform.position;
        // The HUD's ammo count follows this weapon too (WeaponBase refreshes it in _ResetValue).
        if (SelfCar)
        {
            SelfCar.ChangeBulletDisplay(BulletStorageCount, Config.BulletStorage, Config.Frequency);
        }


    }

    public Vector3 GetCurrentDirection()
    {
        // Points from the head's StartPos to its FirePos, so it follows the head's current
        // rotation.
        Vector3 direction = FirePosOnHead.position - StartPosOnHead.position;
        Debug.Log("GetCurrentDirection===>" + direction);
        return direction.normalized;
    }


    /// <summary>
    /// 获取当前角度
    /// </summary>
    /// <returns></returns>
    public Vector3 getCurrentRot()
    {
        return RotCache;
    }

    /// <summary>
    /// 获得发射点
    /// </summary>
    /// <returns></returns>
    public Transform GetFirePos()
    {
        return FirePosOnHead;
    }

    private void RotSelf()
    {
        // The angle climbs from 0 and switches to +10°/s below 15, then to -10°/s at 45, so it
        // sweeps roughly 15–45° in about 3 seconds each way.
        RotCache.z += Time.deltaTime * RotAddition;
        if (RotCache.z >= 45)
        {
            RotAddition = -10;
        }
        else if (RotCache.z < 15)
        {
            RotAddition = 10;
        }
        HeadRotater.localRotation = Quaternion.Euler(RotCache);

    }



}
