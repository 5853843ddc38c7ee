/*
 * Runs a boss car that waits ahead of the player, then holds a fixed spot in front of the camera
 * and fires its weapons until it dies. Each frame Update measures how far the boss leads the
 * player along x. Under 50 it shows warnings and swaps the music once, under 28 it puts the player
 * into uniform motion, and under DistanceWithPlayerRandom.y it starts the AI. Starting the AI
 * reparents the boss to the follow-camera layer and starts an item-drop timer that reschedules
 * itself. Init must run before Update does anything, because only Init caches PlayerCar; in
 * endless mode hit points and weapon attack grow with the boss loop count, and death pays gold and
 * either moves to the next boss or ends the game as a win.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarBoss : CarBase {

    /// <summary>
    /// One weapon slot: FireFrequency is the seconds this slot must accumulate before it fires
    /// again, while FrequencyOnce, OnceCount and Attack are copied into the weapon's config by
    /// _InitWeapon.
    /// </summary>
    [System.Serializable]
    public class _BossAttackStr {
        public WeaponBase Weapon;
        public float FireFrequency;
        public int OnceCount;
        public float FrequencyOnce;
        /// <summary>
        /// Per-slot timer that _FireUpdate adds frame time to and resets to zero when the slot
        /// fires; it does not advance while the shared cooldown is running.
        /// </summary>
        [HideInInspector]
        public float FireFrequencyCount;
        public float Attack;
        /// <summary>
        /// Animation played on the boss's state control when this slot fires.
        /// </summary>
        public DefineEnum.AnimatorStateType AniState;
        /// <summary>
        /// Optional effect prefab added as a child of the boss at AttackEffectPos, a local
        /// position, on each shot.
        /// </summary>
        public GameObject AttackEffect;
        public Vector3 AttackEffectPos;
    }

    /// <summary>
    /// Filled by GetPlayerCar; it stays null until Init runs, and Update and ToDie do nothing while
    /// it is null.
    /// </summary>
    private CarBase PlayerCar;
    public List<_BossAttackStr> WeaponAttackList;
    /// <summary>
    /// Units per second that MoveUpdate2 moves the boss toward TargetPos.
    /// </summary>
    public float AdjustSpeed;
    private float SpeedCDTime;
    /// <summary>
    /// Prefabs for item drops; _ProductionTimer picks one at random, and an empty list stops the
    /// drop timer.
    /// </summary>
    [Tooltip("道具生产容器")]
    public List<GameObject> ProductionItemList;
    public AudioClip BossBackGroundMusic;
    /// <summary>
    /// Shared cooldown in seconds after any slot fires; no slot's timer advances until it has run
    /// out.
    /// </summary>
    float AttackPublicCD = 1.5f;
    float AttackPublicCDCount;

    BossHpUIControl BossUI;
    Vector3 CacheVelocity;
    bool HadWarning;
    bool AIRuning;
    int TestI;
    /// <summary>
    /// Local x under the follow-camera layer that the boss holds once its AI runs.
    /// </summary>
    public float TargetPos = 8f;
    /// <summary>
    /// Only y is read by Update: the lead over the player, in world x, below which the AI starts.
    /// </summary>
    public Vector2 DistanceWithPlayerRandom = new Vector2(16, 20);
    /// <summary>
    /// Hue is written to each child renderer's material in Awake.
    /// </summary>
    [Header("颜色")]
    [Range(0, 359)]
    public float Hue;
    

    public float MaxHp = 10000f;
    /// <summary>
    /// Range in seconds for the random delay between item drops.
    /// </summary>
    public Vector2 ProductionInterval = new Vector2(40, 60);//出生道具；

    /// <summary>
    /// Multiplies the stored MaxHp in place and returns it: in endless mode with loop count 2,
    /// 10000 becomes 10000 × 4 = 40000 and the field keeps that value afterwards; at loop count 0
    /// or in other modes it is returned unchanged.
    /// </summary>
    public float GetBossMaxHp()
    {
        if(CInstance<BattleFieldManager>.GetInstance().GetGameMode()==GameMode.ENDLESS_MODE)
        {
            if (CInstance<BattleFieldManager>.GetInstance().BossLoopCount() != 0)
            {
                MaxHp *= CInstance<BattleFieldManager>.GetInstance().BossLoopCount() * 2;
            }
        }
        
        return MaxHp;
    }

    void Awake()
    {
        // Weapons get their config before any firing so Attack already includes the loop scaling.
        // The boss is marked first, or the weapons' setup would show its ammo on the player's HUD.
        SetBoss();
        _InitWeapon();
        //换颜色
        MeshRenderer[] renders = transform.GetComponentsInChildren<MeshRenderer>();
        foreach(var ren in renders)
        {
            // Reading renderer.material gives each renderer its own material instance, so the hue
            // change does not touch the shared material asset.
            ren.material.SetFloat("_Hue", Hue);
        }
    }

    /// <summary>
    /// Fetches the player car from BattleFieldManager on first use and caches it; a null result is
    /// fetched again on the next call.
    /// </summary>
    private CarBase GetPlayerCar()
    {
        if(PlayerCar==null)
        {
            PlayerCar = CInstance<BattleFieldManager>.GetInstance().PlayerCar;
        }

        return PlayerCar;
    }

    void Update () {

        // Nothing runs until Init has cached the player car, nor after the boss dies.
        if (PlayerCar == null || !isAlive()) return;
        //游戏结束
        if (CInstance<BattleFieldManager>.GetInstance().IsOver())
        {
            return;
        }
        //落后玩家太多
        float dis = (transform.position.x - PlayerCar.transform.position.x);
        if (dis < 0)
        {
            // Once the player has passed the boss, pending Invoke calls such as the item-drop
            // timer are cancelled and the frame ends, so neither AI nor warnings run.
            CancelInvoke();
            return;
        }

        // After start-up the AI runs every frame whatever the gap, until the player passes the
        // boss.
        if (AIRuning)
        {
            _BossAIUpdate();
            _FireUpdate();
        }
        else if (dis < DistanceWithPlayerRandom.y)
        {
            // AI start-up, done once: fetch the boss HP panel, ask the manager to kill all robots,
            // schedule the first item drop, and attach to the follow-camera layer with rotation
            // reset so local x lines up with TargetPos.
            BossUI = CInstance<BattleFieldManager>.GetInstance().MainUI.GetBossHpUI();
            CInstance<BattleFieldManager>.GetInstance().KillAllRobot();
            // Invoke finds the method by its name string, so renaming _ProductionTimer silently
            // stops item drops.
            Invoke("_ProductionTimer", Random.Range(ProductionInterval.x, ProductionInterval.y));
            transform.parent = CInstance<BattleFieldManager>.GetInstance().GetFollowCameraLayer();
            transform.localRotation = Quaternion.Euler(Vector3.zero);
            AIRuning = true;
        }

        // With the default values the checks are met in this order as the gap closes: warnings at
        // 50, uniform motion at 28, AI start at 20.
        if(!HadWarning&&dis<50)
        {
            CInstance<BattleFieldManager>.GetInstance().MainUI.GetWarningCtrl().StartBossWarning(3);
            CInstance<BattleFieldManager>.GetInstance().MainUI.GetWarningCtrl().StartAroundWarning(3);
            //修改背景乐
            if(BossBackGroundMusic!=null)
            {
                CInstance<BattleFieldManager>.GetInstance().PlayBackGroundMusic(BossBackGroundMusic);
            }
            
            HadWarning = true;
        }
        // Uniform motion is switched on only while the player is grounded, not spinning and nearly
        // level, and only after its rigidbody has been toggled and its angular velocity zeroed.
        if (!CInstance<BattleFieldManager>.GetInstance().PlayerCtr.isUniforMotioin && dis < 28f && IsPlayerSmoothlyRuning())
        {
            CInstance<BattleFieldManager>.GetInstance().PlayerCar.UnUseRigidBody();
            CInstance<BattleFieldManager>.GetInstance().PlayerCar.GetRigidBody().angularVelocity = Vector3.zero;
            CInstance<BattleFieldManager>.GetInstance().PlayerCar.UseRigidBody();
            CInstance<BattleFieldManager>.GetInstance().PlayerCtr.isUniforMotioin = true;
        }
    }

    /// <summary>
    /// True only when the player touches terrain, its z angular velocity is under 0.1 and its pitch
    /// is within 15 degrees of level; eulerAngles.x lies in 0 to 360, so a pitch of −10 degrees
    /// reads as 350 and passes the second test.
    /// </summary>
    public bool IsPlayerSmoothlyRuning()
    {
        bool result = false;

        if (!CInstance<BattleFieldManager>.GetInstance().PlayerCar.GetMoveControl().IsBreakAwayFromTerrain())
        {
            if (Mathf.Abs(CInstance<BattleFieldManager>.GetInstance().PlayerCar.GetRigidBody().angularVelocity.z) < 0.1f)
            {
                if (CInstance<BattleFieldManager>.GetInstance().PlayerCar.transform.eulerAngles.x < 15f || CInstance<BattleFieldManager>.GetInstance().PlayerCar.transform.eulerAngles.x > 345f)
                {
                    result = true;
                }
            }
        }
        

        return result;
    }

    /// <summary>
    /// Places the boss on the terrain: a ray is cast 50 units straight down from a point 20 units
    /// ahead of and 50 above TerrainPos, against the terrain layer only, and the boss is set 3
    /// units above the hit; on a miss, or with no player car, the position is left as it is.
    /// </summary>
    public void Init(CarConfig config, Vector3 TerrainPos, DefineEnum.CarControlType Type = DefineEnum.CarControlType.Boss)
    {
        base.Init(config, Type);
        GetPlayerCar();
        if (PlayerCar != null)
        {
            Vector3 TopPos = TerrainPos + new Vector3(20, 50, 0);
            RaycastHit hitInfo;
            bool hasHit = Physics.Raycast(TopPos, -Vector3.up, out hitInfo, 50, LayerMask.GetMask(DefineLayerName.TerrainLayerName));
            if (hasHit)
            {
                transform.position = hitInfo.point + new Vector3(0, 3f, 0);
            }
        }

        // Removes the car-body collider component from the boss, then resets the start-up flags so
        // a reused boss goes through the warnings and AI start again.
        CarBodyCollider collider = gameObject.GetComponentInChildren<CarBodyCollider>();
        if (collider != null)
        {
            Destroy(collider);
        }
        AIRuning = false;
        HadWarning = false;
    }

    protected override void RefreshHpUI()
    {
        // BossUI is only fetched when the AI starts, so HP changes before that update no panel.
        if (BossUI)BossUI.RefreshHp(GetHPPercent());
    }

    /// <summary>
    /// The caller's TimeLater and reason are not passed on; the base death always gets a 2-second
    /// delay and DeathReason.HP.
    /// </summary>
    public override void ToDie(float TimeLater = 0, DeathReason reason = DeathReason.HP)
    {
        if (PlayerCar == null || !IsAlive) return;
        // Releases the player from uniform motion and stops the item-drop timer before the base
        // death runs.
        CInstance<BattleFieldManager>.GetInstance().PlayerCtr.isUniforMotioin = false;
        if (BossUI) BossUI.CloseUI();
        CancelInvoke();
        GetStateControl().PlayAnimation(DefineEnum.AnimatorStateType.Dead);
        // The music is cleared only if this boss replaced it.
        if (BossBackGroundMusic != null)
        {
            CInstance<BattleFieldManager>.GetInstance().PlayBackGroundMusic(null);
        }

        base.ToDie(2f, DeathReason.HP);
        // Moves the boss off the follow-camera layer, back under the player's parent, so it no
        // longer moves with that layer while it dies.
        transform.parent= PlayerCar.transform.parent;

        // Endless mode pays the boss data's Point in gold and advances to the next boss; other
        // modes pay 10000 gold and end the game as a win after 2 seconds.
        if (CInstance<BattleFieldManager>.GetInstance().GetGameMode() == GameMode.ENDLESS_MODE)
        {
            GetPlayerCar().AddGold(CInstance<BattleFieldManager>.GetInstance().GetBossData().Point);
            CInstance<BattleFieldManager>.GetInstance().MainUI.NextBoss();
        }
        else
        {
            GetPlayerCar().AddGold(10000);
            CInstance<BattleFieldManager>.GetInstance().GameOver(DeathReason.WIN, 2f,true);
        }
        
    }

    /// <summary>
    /// Drops one item above the boss and reschedules itself; any early return ends the chain, so
    /// drops stop for good once the boss dies, the player is missing, the game is over or the list
    /// is empty.
    /// </summary>
    void _ProductionTimer()
    {
        if (!IsAlive) return;
        if (PlayerCar == null) return;
        if (CInstance<BattleFieldManager>.GetInstance().IsOver()) return;
        if (ProductionItemList.Count == 0) return;
        //投放道具
        GameObject obj = ProductionItemList[Random.Range(0, ProductionItemList.Count)];
        // A pooled instance looked up by prefab name is reused; only when none comes back is a new
        // copy made and parented beside the player car.
        GameObject temp = CInstance<PrefabRetrieveManager>.GetInstance().GetGameObject(obj.name);
        if (temp == null)
        {
            temp = GameObject.Instantiate(obj);
            temp.transform.parent = GetPlayerCar().transform.parent;
        }
        temp.transform.position = transform.position + new Vector3(0, 1.5f, 0);
        Invoke("_ProductionTimer", Random.Range(ProductionInterval.x, ProductionInterval.y));
    }
    void _InitWeapon()
    {
        // Each slot's weapon gets a config with BulletStorage 0 and this slot's FrequencyOnce,
        // OnceCount and Attack; in endless mode Attack is scaled like MaxHp, e.g. loop count 3
        // turns 50 into 300.
        for (int i = 0; i < WeaponAttackList.Count; i++)
        {
            WeaponCreate.WeaponConfig config = new WeaponCreate.WeaponConfig();
            config.BulletStorage = 0;
            config.Frequency = WeaponAttackList[i].FrequencyOnce;
            config.Attack = WeaponAttackList[i].Attack;
            if (CInstance<BattleFieldManager>.GetInstance().GetGameMode() == GameMode.ENDLESS_MODE)
            {
                if (CInstance<BattleFieldManager>.GetInstance().BossLoopCount() != 0)
                {
                    config.Attack *= CInstance<BattleFieldManager>.GetInstance().BossLoopCount() * 2;
                }
            }
            config.OnceCount = WeaponAttackList[i].OnceCount;

            WeaponAttackList[i].Weapon.SetConfig(config);
        }
    }
    void _BossAIUpdate()
    {
        if (PlayerCar == null) return;
        MoveUpdate2();
    }

    /// <summary>
    /// Steers the boss along its own x axis toward TargetPos at AdjustSpeed and stops inside a 0.05
    /// dead band; e.g. local x 10 with TargetPos 8 gives dis 2 and a move of −AdjustSpeed ×
    /// deltaTime this frame.
    /// </summary>
    void MoveUpdate2()
    {
        float x = transform.localPosition.x;
        float dis = x - TargetPos;

        if (Mathf.Abs(dis) > 0.05f)
        {
            float backingMultiply = dis>0 ? -1 :1;
            transform.Translate(new Vector3(backingMultiply*AdjustSpeed * Time.deltaTime, 0, 0));
        }
    }

    void _MoveUpdate()
    {
        Rigidbody playerBody = PlayerCar.GetRigidBody();
        CacheVelocity.y = -5;
        //加速
        float MinPos = PlayerCar.transform.position.x + DistanceWithPlayerRandom.x;
        float MidPos = PlayerCar.transform.position.x + (DistanceWithPlayerRandom.x + DistanceWithPlayerRandom.y) / 2;
        float MaxPos = PlayerCar.transform.position.x + DistanceWithPlayerRandom.y;
        
        if (!PlayerCar.GetMoveControl().IsNitrogenOpen())
        {
            CacheVelocity.x =playerBody.velocity.x;
            SpeedCDTime = 1f;
            if (transform.position.x < MinPos)
            {
                transform.Translate(new Vector3(AdjustSpeed * Time.deltaTime, 0, 0));
            }
            else if (transform.position.x > MaxPos)
            {
                transform.Translate(new Vector3(-AdjustSpeed * Time.deltaTime, 0, 0));
            }
        }
        else
        {
            if (transform.position.x > MinPos)
            {
                transform.Translate(new Vector3(-AdjustSpeed * Time.deltaTime, 0, 0));
                SpeedCDTime = 1.5f;
            }

            if (SpeedCDTime > 0)
            {
                SpeedCDTime -= Time.deltaTime;
                return;
            }

            transform.Translate(new Vector3(AdjustSpeed * Time.deltaTime, 0, 0));
            if (transform.position.x > MidPos)
            {
                SpeedCDTime = 1.5f;
            }
        }
    }

    /// <summary>
    /// Fires at most one slot per frame: the loop adds frame time to each slot in list order, and
    /// the first one to reach its FireFrequency fires, starts the shared cooldown and breaks, so
    /// slots after it get no time that frame and list order sets priority.
    /// </summary>
    void _FireUpdate()
    {
        if (!IsAlive) return;
        if (AttackPublicCDCount > 0)
        {
            AttackPublicCDCount -= Time.deltaTime;
            return;
        }

        for (int i = 0; i < WeaponAttackList.Count; i++)
        {
            WeaponAttackList[i].FireFrequencyCount += Time.deltaTime;
            if (WeaponAttackList[i].FireFrequencyCount >= WeaponAttackList[i].FireFrequency)
            {
                WeaponAttackList[i].FireFrequencyCount = 0;
                //射击
                WeaponAttackList[i].Weapon.ChangeFire(true, 1);
                GetStateControl().PlayAnimation(WeaponAttackList[i].AniState);
                AttackPublicCDCount = AttackPublicCD;
                if (WeaponAttackList[i].AttackEffect != null)
                {
                    GameObject effect = LsTools.AddChild(gameObject, WeaponAttackList[i].AttackEffect);
                    effect.transform.localPosition= WeaponAttackList[i].AttackEffectPos;
                }
                break;
            }
        }

    }
}
