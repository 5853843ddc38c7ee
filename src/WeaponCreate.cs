/*
 * Mounts weapons on a car. It finds numbered slot children, instantiates weapon prefabs described
 * by battle data into them and configures each WeaponBase, keeping them in WeaponList. Start also
 * adopts WeaponBase components already under this object. _Init runs from Start or AddWeapon,
 * whichever comes first, guarded by IsInited. An added weapon that runs dry calls a handler that,
 * in game mode 2, pauses the game and offers a purchase; confirming refills the first listed
 * weapon.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 武器生成组件
/// 不涉及 道具相关操作 
/// </summary>

public class WeaponCreate : MonoBehaviour
{

    /// <summary>
    /// 所有炮台 插槽
    /// </summary>
    private List<Transform> WeaponSlotList;

    /// <summary>
    /// 当前配置的武器 列表
    /// </summary>
    private List<WeaponBase> WeaponList;

    /// <summary>
    /// 是否已经初始化 武器槽点
    /// </summary>
    private bool IsInited = false;


    private void Start()
    {

        if (!IsInited)
        {
            _Init();
        }
        // Adopts weapons already in the hierarchy; Contains skips any that AddWeapon listed before
        // Start ran.
        WeaponBase[] TempBase = this.gameObject.GetComponentsInChildren<WeaponBase>();
        for (int i = 0; i < TempBase.Length; i++)
        {
            if (!WeaponList.Contains(TempBase[i])) WeaponList.Add(TempBase[i]);
        }
    }


    /// <summary>
    /// 简历武器槽点关系
    /// </summary>
    private void _GetAllWeaponSlot()
    {
        WeaponSlotList = new List<Transform>();
        int indexNum = 1;
        bool isHaveChild = true;

        while (isHaveChild)
        {
            // Slots are named WeaponSlot01, WeaponSlot02 and so on; the search stops at the first
            // missing number, so 01, 02, 04 yields two slots.
            Transform TempTransform = this.transform.FindChild("WeaponSlot" + indexNum.ToString("00"));
            if (TempTransform != null)
            {
                WeaponSlotList.Add(TempTransform);
                indexNum++;
            }
            else
            {
                isHaveChild = false;
            }
        }

    }

    /// <summary>
    /// 获得槽位 通过 武器编号
    /// 
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    private Transform _GetSlotByIndex(int index)
    {
        // An index at or past the slot count gives null.
        if (index < WeaponSlotList.Count)
        {
            return WeaponSlotList[index];
        }

        return null;
    }


    private void _Init()
    {
        _GetAllWeaponSlot();
        WeaponList = new List<WeaponBase>();
        IsInited = true;
    }


    /// <summary>
    /// 增加武器
    /// </summary>
    /// <param name="weaponId"></param>


    public void AddWeapon(int weaponId,bool endlessBullet = false)
    {
        if (!IsInited)
        {
            _Init();
        }

        WeaponDataConfig TempWeaponConfig = NativeDataOfBattle.GetInstance().Weapondata.GetWeaponById(weaponId);
        UnityEngine.Object weaponPrefab = Resources.Load(TempWeaponConfig.PrefabPath);
        if (weaponPrefab == null)
        {
            return;
        }
        GameObject TempWeapon = GameObject.Instantiate(weaponPrefab) as GameObject;
        // SlotIndex is offset by 71: 71 maps to index 0 (WeaponSlot01), 72 to index 1; an
        // unmatched slot leaves the weapon without a parent.
        TempWeapon.transform.parent = _GetSlotByIndex(TempWeaponConfig.SlotIndex - 71);
        TempWeapon.transform.localPosition = Vector3.zero;
        WeaponBase TempBaseWeapon = TempWeapon.GetComponent<WeaponBase>();
        WeaponConfig WConfig = new WeaponConfig();
        WConfig.Frequency = TempWeaponConfig.Frequency;
        if (endlessBullet)
        {
            // A storage of 0 skips WeaponBase's empty-ammo checks.
            WConfig.BulletStorage = 0;
        }
        else
        {
            WConfig.BulletStorage = TempWeaponConfig.BulletStorage;
        }
        WConfig.OnceCount = TempWeaponConfig.OnceCount;
        WConfig.Attack = TempWeaponConfig.Attack;
        TempBaseWeapon.SetConfig(WConfig);
        WeaponList.Add(TempBaseWeapon);

        // Assigning replaces any earlier listener; every added weapon shares this one handler.
        TempBaseWeapon.OnBulletsRunOut = OnFirstWeaponBulletsRunOut;
    }


    void OnFirstWeaponBulletsRunOut()
    {
        // The logged count comes from WeaponList[0], whichever weapon ran out.
        Debug.LogWarning(Time.time + " !!!  子弹不足 发起 礼包请求 当前子弹数目:" + WeaponList[0].BulletStorageCount);

        int GameMode = GameManager.GetInstance().GetGameMode();
        // In any other mode nothing happens, and the empty weapon simply stops firing.
        if (2 == GameMode)
        {
            GameManager.GetInstance().GamePause(true);
            // Both the confirm and the cancel callback unpause the game.
            GameManager.GetInstance().BuyByProductIdDialog(300007, OnEnsureAddBullets, OnCancelBullets);
        }
    }

    void OnEnsureAddBullets()
    {

        GameManager.GetInstance().GamePause(false);
        ResetWeaponBullets();
    }

    void OnCancelBullets()
    {
        GameManager.GetInstance().GamePause(false);
    }


    public void ResetWeaponBullets() {
        // Only the first weapon in the list is refilled; the list must not be empty.
        WeaponList[0].ResetBulletCount();
    }

    /// <summary>
    /// 武器配置
    /// </summary>
    public class WeaponConfig
    {
        /// <summary>
        /// 武器资源对象
        /// </summary>
        public GameObject WeaponPrefab;
        /// <summary>
        /// 发射频率
        /// </summary>
        public float Frequency;
        /// <summary>
        /// 弹容量
        /// </summary>
        public int BulletStorage;
        /// <summary>
        /// 发射方向
        /// </summary>
        public Vector3 FireRadian;
        /// <summary>
        /// 插入槽位
        /// </summary>
        public int SlotIndex;

        /// <summary>
        /// Shots per burst; WeaponBase counts it down while firing.
        /// </summary>
        public int OnceCount;

        public float Attack;



    }
}
