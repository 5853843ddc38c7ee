/*
 * Drives a vehicle-mounted weapon once SetConfig or SetConfigAndPlay has run. While firing is on,
 * Update fires bursts; FireWithButton and FireWithDirection fire single shots. Each shot takes a
 * bullet from the pool or instantiates the prefab, puts it on the player or participant bullet
 * layer and hands it a direction, an attack value and a force percent. FrequencyCount paces shots,
 * CacheBulletCount counts down a burst, and BulletStorageCount tracks ammo; a configured storage
 * of 0 skips the empty check. While the player's gunsight is locked, bursts fire homing bullets on
 * their own cooldown instead.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;
using System;
using DefineEnum;

/// <summary>
/// 武器 主动作用物
/// 
/// 
/// </summary>

public class WeaponBase : MonoBehaviour
{


    public GameObject BulletObj;
    [Tooltip("武器子弹发射力度衰减范围  从y  到x")]
    public Vector2 ForcePercentLimit = new Vector2(1f, 1f);
    /// <summary>
    /// Per-shot step, computed in SetConfig from ForcePercentLimit and OnceCount.
    /// </summary>
    private float ForcePercentAddition = 0f;

    private float CurrentForcePercent = 0f;



    protected WeaponCreate.WeaponConfig Config;

    /// <summary>
    /// Shots left in the current burst; a negative value is never decremented, so such a burst
    /// doesn't end on its own.
    /// </summary>
    private int CacheBulletCount = -1;
    /// <summary>
    /// Seconds until the next shot is allowed; counts down every frame.
    /// </summary>
    private float FrequencyCount;
    private int _bulletStorageCount;

    protected bool IsFire;

    protected CarBase SelfCar;

    /// <summary>
    /// 1 faces right, -1 faces left; it mirrors both the model and the fire angle.
    /// </summary>
    private int FireDirection;


    private SkeletonAnimation SelfAnimation;
    private Transform ModelTransform;
    protected Transform LaunchTransform;


    /// <summary>
    /// Recoil timer; when it runs out the model's rotation returns to zero.
    /// </summary>
    private float ModelResetCount;






    /// <summary>
    /// //////////////////////////////////////
    /// 其他额外属性  杂乱
    /// </summary>

    private GameObject AimPrefab;

    public float AimWeaponAttack = 1500;

    public float AimWeaponCD = 1.5f;

    /// <summary>
    /// Remaining cooldown for homing shots, independent of FrequencyCount.
    /// </summary>
    private float TmpAimWeaponCD = 0;



    //////////////////
    public int BulletStorageCount
    {
        get
        {
            return _bulletStorageCount;
        }
        set
        {

            // The event is raised only on a change into 0, so assigning 0 when the count is
            // already 0 raises nothing; SelfCar must be set when a listener exists.
            if (_bulletStorageCount != value)
            {
                _bulletStorageCount = value;
                if (_bulletStorageCount == 0)
                {
                    if (OnBulletsRunOut != null && SelfCar.GetCarControlType() == CarControlType.Player)
                    {
                        OnBulletsRunOut();
                    }
                }
            }
        }
    }

    public System.Action OnBulletsRunOut;


    // Use this for initialization
    void Start()
    {
        // If this load yields nothing, SpecialCreateFollowBullet returns without firing.
        AimPrefab = Resources.Load("Prefabs/Players/Weapon/Bullet/FollowBullet01") as GameObject;
    }

    protected virtual  void Update()
    {
        _FireUpdate();
    }

 
    /// <summary>
    /// 没有武器配置时  直接开启发射
    /// </summary>
    private void _ForceFire()
    { 
        // Starts firing without going through ChangeFire, so CurrentForcePercent is left
        // unchanged.
        _ChangeDirection(1);
        CacheBulletCount =  Config.OnceCount ;
        _AnimationControl(true);
        IsFire = true;
    }


    /// <summary>
    /// 开始发射 结束发射
    /// </summary>
    /// <param name="state"></param>
    public void ChangeFire(bool state, int direction = 1)
    {
        // Direction is applied even when the state doesn't change, so a running burst can turn
        // around without restarting.
        _ChangeDirection(direction);
        if (IsFire == state) return;
        // A new burst count and a fresh force percent are set only on a real state change.
        CacheBulletCount =  Config.OnceCount ;
        _AnimationControl(state);
        IsFire = state;
        CurrentForcePercent = ForcePercentLimit.y;
    }

    public bool enableDrawPath = false;
    Vector3 drawForces = Vector3.zero;

    /// <summary>
    /// Trajectory-preview counterpart of ChangeFire; it toggles enableDrawPath instead of IsFire.
    /// </summary>
    public void ChangeToDraw(bool state, int direction = 1)
    {
        _ChangeDirection(direction);
        if (enableDrawPath == state) return;
        CacheBulletCount = Config.OnceCount;
        CurrentForcePercent = ForcePercentLimit.y;
        enableDrawPath = state;
    }

    void DrawPathUpdate()
    {
        //后坐计时
        if (ModelResetCount > 0)
        {
            ModelResetCount -= Time.deltaTime;
            if (ModelResetCount <= 0)
            {
                GetModel().localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            }
        }

        //武器发射频率时钟
        if (FrequencyCount > 0)
        {
            FrequencyCount -= Time.deltaTime;
        }

        if (!enableDrawPath) return;
        if (BulletObj == null) return;
        if (BulletObj == null) return;
        BulletBase TempBase = BulletObj.GetComponent<BulletBase>();
        if (TempBase == null) return;
        float mass = BulletObj.GetComponent<Rigidbody>().mass;
        Vector3 forcedirect = _AngleToVector(TempBase.FireRadian) * FireDirection;
        // Launch velocity = aim direction × bullet force × force percent + car velocity; this, the
        // bullet mass and the launch point are handed to the path drawer.
        drawForces = forcedirect * TempBase.Froce * CurrentForcePercent + SelfCar.GetRigidBody().velocity;
        BattleFieldManager.GetInstance().BulletPathDrawer.Mass = mass;
        BattleFieldManager.GetInstance().BulletPathDrawer.transform.position = LaunchTransform.position;
        BattleFieldManager.GetInstance().BulletPathDrawer.Forces = drawForces;

    }

    /// <summary>
    /// Timers run down every frame, even when not firing, so a cooldown started by a button shot
    /// still applies to the next burst.
    /// </summary>
    protected virtual void _FireUpdate()
    {

        //后坐计时
        if (ModelResetCount > 0)
        {
            ModelResetCount -= Time.deltaTime;
            if (ModelResetCount <= 0)
            {
                GetModel().localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            }
        }
        //武器发射频率时钟
        if (FrequencyCount > 0)
        {
            FrequencyCount -= Time.deltaTime;
        }
        if (TmpAimWeaponCD > 0)
        {
            TmpAimWeaponCD -= Time.deltaTime;
        }

   
        if (IsFire)
        {
            //弹药不足
            if (Config.BulletStorage != 0 && BulletStorageCount == 0)
            {
                return;
            }

            //只有自己的飞机可以发射 追踪子弹
            if (BattleFieldManager.GetInstance().GunsightIsLock && SelfCar && SelfCar.GetCarControlType() == CarControlType.Player)
            {
                if (TmpAimWeaponCD <= 0)
                {
                    // With OnceCount 0, no count is taken and the timer isn't reset, but one
                    // bullet is still spawned before the burst ends below.
                    if (CacheBulletCount != 0)
                    {
                        if (CacheBulletCount > 0)
                        {
                            CacheBulletCount--;
                        }

                        TmpAimWeaponCD = AimWeaponCD;


                    }

                    SpecialCreateFollowBullet();

                }
                // Example, OnceCount 3: three shots spaced by the cooldown; the third brings the
                // count to 0 and the burst stops in that same frame.
                if (CacheBulletCount == 0)
                {
                     ChangeFire(false);
                }


            }
            else
            {

                //发射时钟
                if (FrequencyCount <= 0)
                {
                    //子弹不足了

                    if (CacheBulletCount != 0)
                    {
                        // Negative counts are left as they are, which keeps such a burst going.
                        if (CacheBulletCount > 0)
                        {
                            CacheBulletCount--;
                        }

                        FrequencyCount = Config.Frequency;


                    }

                    CreateBullet(Vector3.zero);

                }
                if (CacheBulletCount == 0)
                {
                    ChangeFire(false);
                }
            }


        }

    }



    /// <summary>
    /// Fires a homing bullet 1.5 units above the car, using AimWeaponAttack, force 1 and the
    /// gunsight target instead of the configured bullet.
    /// </summary>
    private void SpecialCreateFollowBullet()
    {
        if (AimPrefab == null) return;

        CurrentForcePercent -= ForcePercentAddition;
        if (CurrentForcePercent < ForcePercentLimit.x)
        {
            CurrentForcePercent = ForcePercentLimit.x;
        }

        BulletStorageCount--;
   
        GameObject TempBullet = CInstance<PrefabRetrieveManager>.GetInstance().GetGameObject(AimPrefab.name);
        if (TempBullet == null)
        {
            TempBullet = GameObject.Instantiate(AimPrefab);
            // Only fresh copies are parented to the effect layer; pooled bullets keep their
            // parent.
            TempBullet.transform.parent = BattleFieldManager.GetInstance().GetEffectLayer();
        }
        if (SelfCar == null)
        {
            SelfCar = GetComponentInParent<CarBase>();
        }
        TempBullet.transform.position = SelfCar.transform.position + new Vector3(0, 1.5f, 0);
        TempBullet.transform.rotation = Quaternion.Euler(Vector3.zero);

        if (SelfCar.GetCarControlType() == CarControlType.Player)
        {
            TempBullet.layer = LayerMask.NameToLayer(DefineLayerName.PlayerBulletName);
        }
        else if (SelfCar.GetCarControlType() == CarControlType.Participant)
        {
            TempBullet.layer = LayerMask.NameToLayer(DefineLayerName.ParticipantBulletName);
        }

        BulletBase TempBase = TempBullet.GetComponent<BulletBase>();
        CarBase TargetCar = BattleFieldManager.GetInstance().GunsightTarget;
        TempBase.ResetData(new Vector3(0.5f, 0.5f, 0), AimWeaponAttack, 1, TargetCar);
        if (SelfCar)
        {
            SelfCar.ChangeBulletDisplay(BulletStorageCount, Config.BulletStorage, FrequencyCount);
        }
    }

    /// <summary>
    /// 生成子弹
    /// 作为发生武器
    /// </summary>
    /// <param name="LimitDir"></param>
    protected virtual void CreateBullet(Vector3 LimitDir)
    {
        //没有武器预设体 进行处理
        if (BulletObj == null) return;

        // The force percent drops by one step before each shot, clamped at ForcePercentLimit.x.
        CurrentForcePercent -= ForcePercentAddition;
        if (CurrentForcePercent < ForcePercentLimit.x)
        {
            CurrentForcePercent = ForcePercentLimit.x;
        }

        BulletStorageCount--;
        GameObject TempBullet = CInstance<PrefabRetrieveManager>.GetInstance().GetGameObject(BulletObj.name);
        if (TempBullet == null)
        {
            TempBullet = GameObject.Instantiate(BulletObj);
            TempBullet.transform.parent = BattleFieldManager.GetInstance().GetEffectLayer();
        }
        TempBullet.transform.position = LaunchTransform.position;
        // Pooled bullets get the prefab's rotation again rather than keeping whatever rotation
        // they had.
        TempBullet.transform.localRotation =  BulletObj.transform.localRotation;
        _ResetValue(TempBullet, LimitDir);

    }


    
    /// <summary>
    /// 根据武器配置 重置 子弹数据
    /// 然后发射
    /// </summary>
    /// <param name="TempBullet"></param>
    private void _ResetValue(GameObject TempBullet, Vector3 LimitDir)
    {
        // Without a car the bullet takes this weapon's layer; a car that is neither Player nor
        // Participant leaves the bullet's layer unchanged.
        if (SelfCar == null)
            TempBullet.layer = this.gameObject.layer;
  
        else if (SelfCar.GetCarControlType() == CarControlType.Player)
        {
            TempBullet.layer = LayerMask.NameToLayer(DefineLayerName.PlayerBulletName);
        }
        else if (SelfCar.GetCarControlType() == CarControlType.Participant)
        {
            TempBullet.layer = LayerMask.NameToLayer(DefineLayerName.ParticipantBulletName);
        }


        BulletBase TempBase = TempBullet.GetComponent<BulletBase>();

        Vector3 FireDir = _AngleToVector(TempBase.FireRadian) * FireDirection;
        // A non-zero LimitDir, as FireWithDirection passes, replaces the angle-based direction.
        if(LimitDir!= Vector3.zero)
        {
            FireDir = LimitDir.normalized;
        }


        //跟随子弹
        if (TempBase.GetBulletType() == BulletType.Follow)
        {
            // Homing bullets get the target closest for this weapon's layer.
            CarBase TempTarget = BattleFieldManager.GetInstance().GetClosestTarget(this.gameObject.layer);
            TempBase.ResetData(FireDir, Config.Attack, CurrentForcePercent, TempTarget);
        }
        //一般子弹
        else
        {
            if (SelfCar != null)
            {
                // The car's velocity is inherited only when its x is above -10; at -12, for
                // example, it is not passed on.
                if(SelfCar.GetRigidBody().velocity.x > -10f)
                {
                    TempBase._SetVelocity(SelfCar.GetRigidBody().velocity);
                }
            }

            TempBase.ResetData(FireDir, Config.Attack, CurrentForcePercent);
        }

        //发射完成 修改武器显示类型
        if (SelfCar)
        {
            // Refreshes the car's ammo display after every shot made through CreateBullet.
            SelfCar.ChangeBulletDisplay(BulletStorageCount, Config.BulletStorage, FrequencyCount);
        }
    }
    
    /// <summary>
    /// FireRadian is used as Euler angles around this object's right axis, negated when facing
    /// left; the caller then multiplies by FireDirection. Example: (0,0,30) facing right gives
    /// about (0.87, 0.5); facing left gives (0.87, -0.5) × -1 = (-0.87, 0.5), a mirrored up-left
    /// shot.
    /// </summary>
    private Vector3 _AngleToVector(Vector3 FireRadian)
    {
        Vector3 TempOriVector = FireRadian;
        if (FireDirection < 0)
        {
            TempOriVector = FireRadian * -1;
        }
        return (Quaternion.Euler(TempOriVector) * this.transform.right).normalized;
    }

    private void _AnimationControl(bool state, bool loop = true)
    {
        if (SelfAnimation == null) return;
        if (state)
        {
            // Plays the clip named "animation" on track 0; stopping clears every track.
            SelfAnimation.state.SetAnimation(0, "animation", loop);
        }
        else
        {
            SelfAnimation.state.ClearTracks();
        }
    }

    private void _ChangeDirection(int direction)
    {
        if (FireDirection == direction) return;

        FireDirection = direction;
        // A direction of 0 is stored as 1, facing right.
        if (FireDirection == 0) FireDirection = 1;
        if (FireDirection >= 0)
        {
            GetModel().localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
        else
        {
            GetModel().localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }

    }

    /// <summary>
    /// 获取模型
    /// </summary>
    /// <returns></returns>
    public Transform GetModel()
    {
        if (ModelTransform == null)
        {
            // The "Model" child is looked up once and cached; later calls reuse it.
            ModelTransform = this.transform.FindChild("Model");
        }

        return ModelTransform;
    }


    /// <summary>
    /// 增加子弹量 可以是随机  可以按照 固定的值
    /// </summary>
    public void AddBulletStorage(float Num,bool IsPercent = false)
    {
        if (IsPercent)
        {
            // Example: Num 0.5 with a storage of 30 adds 15; a fraction is truncated toward zero
            // by the int cast.
            BulletStorageCount += (int)(Num * Config.BulletStorage);
        }
        else
        {
           BulletStorageCount += (int)Num;
        }

        // Capped at capacity; endless ammo (storage 0) has no cap.
        if(Config.BulletStorage != 0 && BulletStorageCount > Config.BulletStorage)
        {
            BulletStorageCount = Config.BulletStorage;
        }
        if (SelfCar)
        {
            SelfCar.ChangeBulletDisplay(BulletStorageCount, Config.BulletStorage, FrequencyCount);
        }
    }

    public void SetConfig(WeaponCreate.WeaponConfig config)
    {
        Config = config;
        // Looks up the car, the Spine animation, the Model child and its FirePos child; ResetData
        // below then needs SelfCar to be found.
        SelfCar = GetComponentInParent<CarBase>();
        SelfAnimation = GetComponentInChildren<SkeletonAnimation>();
        GetModel();
        LaunchTransform = ModelTransform.FindChild("FirePos");
        // Example: limits (1, 0.5) with OnceCount 5 give a step of 0.1.
        ForcePercentAddition = (ForcePercentLimit.y - ForcePercentLimit.x) / Config.OnceCount;

        ResetData();


    }

    public void ResetBulletCount() {
        BulletStorageCount = Config.BulletStorage;
        SelfCar.ChangeBulletDisplay(BulletStorageCount, Config.BulletStorage, 0);

    }



    /// <summary>
    /// Stops firing, refills ammo and clears the timers; CacheBulletCount and the force percent are
    /// left for ChangeFire to set.
    /// </summary>
    public void ResetData()
    {
        IsFire = false;
        BulletStorageCount = Config.BulletStorage;
        FrequencyCount = 0;
        FireDirection = 1;
        TmpAimWeaponCD = 0;

        SelfCar.ChangeBulletDisplay(BulletStorageCount, Config.BulletStorage, 0);
    }

 

    /// <summary>
    /// 按照触碰方向 进行发射
    /// </summary>
    /// <param name="TargetScenePos"></param>
    public void FireWithDirection(Vector3 TargetScenePos)
    {
        // Aims in screen space: the vector runs from the launch point's screen position to the
        // touch, and the model turns to its angle. Example: a touch 100 px right and 100 px down
        // gives 45° × -1, a z rotation of -45.
        if (FrequencyCount <= 0)
        {
            //弹药不足
            if (Config.BulletStorage != 0 && BulletStorageCount == 0)
            {
                return;
            }
            Camera TempCurrentCamera = BattleFieldManager.GetInstance().MainCamera.GetCamera();
            Vector3 ScreenPos = TempCurrentCamera.WorldToScreenPoint(LaunchTransform.position);
            Vector3 AimVector = TargetScenePos - ScreenPos;

            CreateBullet(AimVector);
            float TempAngle = Vector3.Angle(Vector3.right, AimVector);
            int Direction = 1;
            if(AimVector.y < 0)
                Direction = -1;

            GetModel().localRotation = Quaternion.Euler(new Vector3(0, 0, TempAngle * Direction));
            FrequencyCount = Config.Frequency;
            // Recoil lasts twice the fire interval before the model straightens.
            ModelResetCount = Config.Frequency * 2;
        }
    }


    /// <summary>
    /// 按按钮发射
    /// </summary>
    public void FireWithButton()
    {
        //弹药不足
        if (Config.BulletStorage != 0 && BulletStorageCount == 0)
        {
            return;
        }

        // A single shot that respects both the cooldown and the burst count, but never sets
        // IsFire; its animation plays once rather than looping.
        if (FrequencyCount <= 0 && CacheBulletCount != 0)
        {
            if (CacheBulletCount > 0)
            {
                CacheBulletCount--;
            }

            FrequencyCount = Config.Frequency;

            CreateBullet(Vector3.zero);
            FrequencyCount = Config.Frequency;
            ModelResetCount = Config.Frequency * 2;

            _AnimationControl(true, false);
        }
    }

    /// <summary>
    /// 辅助方法
    /// 用武器配置速成 和 生效武器
    /// 用来 设置 技能武器支持
    /// </summary>
    /// <param name="attack"></param>
    /// <param name="frequency"></param>
    /// <param name="oncecount"></param>
    /// <param name="dir"></param>
    public void SetConfigAndPlay(float attack,float frequency,int oncecount,Vector3 dir)
    {
        // Builds a throwaway config where ammo equals one burst, then starts firing at once;
        // SelfCar, the animation and ForcePercentAddition are left as they were.
        Config = new WeaponCreate.WeaponConfig();
        Config.BulletStorage = oncecount;
        Config.OnceCount = oncecount;
        Config.Frequency = frequency;
        Config.Attack = attack;
        BulletStorageCount = Config.BulletStorage;
        Config.FireRadian = dir;

        ModelTransform = this.transform.FindChild("Model");

        LaunchTransform = ModelTransform.FindChild("FirePos");
        _ForceFire();
    }






}
