/*
 * Tracks one car's Hp, nitrogen, accelerator and gold, and drives the car's other components
 * through damage, death and respawn. Init must run first with a CarConfig, since nearly every
 * method reads it; it wires up the wheels, the state, move and rotate controls and the centre of
 * mass, then refills the values. Damage goes through AddHp, which clamps Hp, picks a damage sprite
 * via CarBodyControl.SetState, refreshes the player's HUD and calls ToDie at zero. ToDie hides the
 * car, then either starts the player's revive or game-over flow or removes and destroys an AI car.
 * Renascence flickers the models back, and the flicker callback restores physics and IsAlive;
 * CarBodyCollider triggers that respawn after the car stays on terrain too long.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarBase : MonoBehaviour {

    #region 成员变量
    /// <summary>
    /// Assigned only in Init; the percentage getters, Hp and nitrogen methods and _InitCarsValue
    /// all read it, so Init has to run before any of them.
    /// </summary>
    protected CarConfig _CarConfig;

    private MoveControl m_MoveControl;
    private StateControl m_StateControl;
    private RotateControl m_RotateControl;
    private CarBodyControl m_BodyControl;
    private List<WeaponBase> m_WeaponList;
    private WeaponCreate m_WeaponControl;
    private CarEffectControl m_EffectControl;
    private CarBodyCollider m_BodyCollider;

    /// <summary>
    /// Kept between 0 and HpMax by AddHp; FillHp and _InitCarsValue set it straight to HpMax.
    /// </summary>
    private float CurrentHp;
    [HideInInspector]
    private float CurrentAccelerator;
    [HideInInspector]
    private float CurrentNitrogen;
    /// <summary>
    /// A counter rather than a flag, so each SetInvincible(true) needs its own
    /// SetInvincible(false); while it is above zero AddHp ignores negative values.
    /// </summary>
    private int InvincibleCount;
    #endregion

    #region Getter
    /// <summary>
    /// These getters cache on first use; GetComponentInChildren also checks this GameObject, and a
    /// null result is searched again on the next call.
    /// </summary>
    public MoveControl GetMoveControl()
    {
        if (m_MoveControl == null)
        {
            m_MoveControl = GetComponentInChildren<MoveControl>();
        }
        return m_MoveControl;
    }

    /// <summary>
    /// Adds a fresh StateControl to this GameObject on first call instead of looking for an
    /// existing one; GetRotateControl does the same.
    /// </summary>
    public StateControl GetStateControl()
    {
        if (m_StateControl == null)
        {
            m_StateControl = gameObject.AddComponent<StateControl>();
        }
        return m_StateControl;
    }

    public RotateControl GetRotateControl()
    {
        if (m_RotateControl == null)
        {
            m_RotateControl = gameObject.AddComponent<RotateControl>();
        }
        return m_RotateControl;
    }

    public CarBodyControl GetBodyControl()
    {
        if (m_BodyControl == null)
        {
            m_BodyControl = GetComponentInChildren<CarBodyControl>();
        }
        return m_BodyControl;
    }

    public CarEffectControl GetEffectControl()
    {
        if (m_EffectControl == null)
        {
            m_EffectControl = gameObject.GetComponentInChildren<CarEffectControl>();
        }
        return m_EffectControl;
    }

    /// <summary>
    /// Collects weapons once; weapons attached after the first call are not in the cached list.
    /// </summary>
    public List<WeaponBase> GetWeapons()
    {
        if (m_WeaponList == null)
        {
            m_WeaponList = new List<WeaponBase>();
            WeaponBase[] sWeapon = gameObject.GetComponentsInChildren<WeaponBase>();
            for (int i = 0; i < sWeapon.Length; i++)
            {
                m_WeaponList.Add(sWeapon[i]);
            }
        }
        return m_WeaponList;
    }

    public WeaponCreate GetWeaponControl()
    {
        if (m_WeaponControl == null)
        {
            m_WeaponControl = gameObject.GetComponentInChildren<WeaponCreate>();
        }
        return m_WeaponControl;
    }

    /// <summary>
    /// Called from _InitCarsValue for every car type except Boss; the limit is copied after
    /// AddComponent, so the collider's Awake still sees its default value.
    /// </summary>
    void _AddBodyCollider()
    {
        m_BodyCollider = gameObject.AddComponent<CarBodyCollider>();
        m_BodyCollider.BombSpeedLimit = _CarConfig.BombSpeedLimit;
    }

    #endregion

    #region Config相关
    /// <summary>
    /// 获取涡轮的容量百分比
    /// </summary>
    /// <returns></returns>
    public float GetAcceleratorPercentage()
    {
        // A zero maximum returns 0 instead of dividing; otherwise, for example, 30 of 60 gives
        // 0.5.
        if (_CarConfig.AcceleratorMax == 0)
        {
            return 0;
        }
        return CurrentAccelerator / _CarConfig.AcceleratorMax;
    }

    /// <summary>
    /// 获取氮气仓的容量百分比
    /// </summary>
    /// <returns></returns>
    public float GetNitrogenPercentage()
    {
        if (_CarConfig.NitrogenMax == 0)
        {
            return 0;
        }
        return CurrentNitrogen / _CarConfig.NitrogenMax;
    }

    /// <summary>
    /// 消耗氮气
    /// </summary>
    public void LossNitrogen()
    {
        // Drains at NitrogenLossPoint per second, e.g. 20 per second over a 0.05 s frame removes
        // 1.
        CurrentNitrogen -= _CarConfig.NitrogenLossPoint * Time.deltaTime;
        if (CurrentNitrogen <= 0)
        {
            CurrentNitrogen = 0;
            // Only the player car can die from running out of energy, and only when the match's
            // game-over conditions enable it.
            if (_CarControlType == DefineEnum.CarControlType.Player)
            {
                if(CInstance<BattleFieldManager>.GetInstance().GetGameOverConditions().LimitEnergy)
                {
                    StartCoroutine(coCheckEnergyToDie());
                }
            }
            // Stops the player controller's nitrogen whichever car ran empty, and the HUD nitrogen
            // bar below is refreshed for any car.
            CInstance<BattleFieldManager>.GetInstance().PlayerCtr.NitrogenStop();
        }
        CInstance<BattleFieldManager>.GetInstance().MainUI.RefreshNitrogen(GetNitrogenPercentage());
    }

    /// <summary>
    /// Polls every frame while the car lives; if nitrogen is still empty after a 2 s grace period
    /// the car dies with the ENERGY reason, which clears IsAlive and ends the loop.
    /// </summary>
    IEnumerator coCheckEnergyToDie()
    {
        while(IsAlive)
        {
            if (CurrentNitrogen <= 0)
            {
                yield return new WaitForSeconds(2.0f);
                if (CurrentNitrogen <= 0)
                {
                    ToDie(0, DeathReason.ENERGY);
                }
            }
            yield return new WaitForEndOfFrame();
        }
        
    }

    /// <summary>
    /// 自动恢复氮气
    /// </summary>
    public void AutoRecoverNitrogen()
    {
        // Returns early at exactly full so a full tank does no HUD refresh each frame.
        if (CurrentNitrogen == _CarConfig.NitrogenMax)
        {
            return;
        }
        // Refills at NitrogenRecoverPoint per second of frame time and clamps at the maximum.
        CurrentNitrogen += _CarConfig.NitrogenRecoverPoint * Time.deltaTime;
        if (CurrentNitrogen >= _CarConfig.NitrogenMax)
        {
            CurrentNitrogen = _CarConfig.NitrogenMax;
        }
        CInstance<BattleFieldManager>.GetInstance().MainUI.RefreshNitrogen(GetNitrogenPercentage());
    }

    /// <summary>
    /// 增加氮气
    /// </summary>
    /// <param name="value">增加氮气的值</param>
    /// <param name="isPercent">是否为百分比值</param>
    public void AddNitrogen(float value, bool isPercent = false)
    {
        // With isPercent the value is a fraction of the maximum, e.g. 0.25 with NitrogenMax 80
        // adds 20; negative values drain and are clamped at 0.
        if (isPercent)
        {
            CurrentNitrogen += _CarConfig.NitrogenMax * value;
        }
        else
        {
            CurrentNitrogen += value;
        }

        if (CurrentNitrogen > _CarConfig.NitrogenMax)
        {
            CurrentNitrogen = _CarConfig.NitrogenMax;
        }
        else if (CurrentNitrogen < 0)
        {
            CurrentNitrogen = 0;
        }
        CInstance<BattleFieldManager>.GetInstance().MainUI.RefreshNitrogen(GetNitrogenPercentage());
    }

    /// <summary>
    /// 增加Hp值，可成为负数
    /// </summary>
    /// <param name="Value"></param>
    /// <param name="isPercent"></param>
    public void AddHp(float Value, bool isPercent = false)
    {
        // Damage is dropped while dead or invincible, but healing still applies to a dead car.
        if (Value < 0)
        {
            if (!IsAlive || InvincibleCount > 0)
            {
                return;
            }
        }

        if (isPercent)
        {
            // A percent value scales HpMax, e.g. -0.1 with HpMax 200 removes 20 Hp.
            CurrentHp += Value * _CarConfig.HpMax;
        }
        else
        {
            CurrentHp += Value;
        }

        if (CurrentHp > _CarConfig.HpMax)
        {
            CurrentHp = _CarConfig.HpMax;
        }
        else if (CurrentHp < 0)
        {
            CurrentHp = 0;
        }

        // 移动车身状态更改
        if (GetBodyControl() != null)
        {
            // Passes the Hp fraction so the body picks its damage tier.
            GetBodyControl().SetState(CurrentHp / _CarConfig.HpMax);
        }

        // 玩家血量更改
        if (GetCarControlType() == DefineEnum.CarControlType.Player)
        {
            // Only the player car touches the Hp bar and warnings; AI cars skip this whole block.
            CInstance<BattleFieldManager>.GetInstance().MainUI.RefreshHp(GetHPPercent());
            // The repeating low-health warning plays while the match goes on and Hp is below 30%.
            // Otherwise it is stopped.
            if(!CInstance<BattleFieldManager>.GetInstance().IsOver() && GetHPPercent() < 0.3f)
            {
                CInstance<BattleFieldManager>.GetInstance().MainUI.GetWarningCtrl().RepeatWarning();
            }
            else
            {
                CInstance<BattleFieldManager>.GetInstance().MainUI.GetWarningCtrl().StopRepeatWarning();
            }

            if(Value < 0)
            {
                // Any damage to the player, however small, also flashes the one-second surrounding
                // warning.
                CInstance<BattleFieldManager>.GetInstance().MainUI.GetWarningCtrl().StartAroundWarning(1.0f);
            }
        }

        // 死亡判断
        if (CurrentHp == 0)
        {
            // The clamp above makes Hp land on exactly 0; ToDie ignores repeat calls, and
            // destroying a Participant car pays its ScoreAddition to the player car.
            ToDie(0, DeathReason.HP);
            // 玩家摧毁AI
            if(_CarControlType == DefineEnum.CarControlType.Participant)
            {
                CInstance<BattleFieldManager>.GetInstance().PlayerCar.AddGold(_CarConfig.ScoreAddition);
            }
        }
        // Empty hook here; subclasses override it to redraw their own Hp display after every
        // change.
        RefreshHpUI();
    }

    /// <summary>
    /// 给所有轮子增加阻尼值
    /// </summary>
    /// <param name="damper"></param>
    public void AddDamperToAllWhells(float damper)
    {
        // The true argument includes wheels on inactive children as well.
        WheelCollider[] wheels = transform.GetComponentsInChildren<WheelCollider>(true);
        foreach(WheelCollider w in wheels)
        {
            // suspensionSpring is a struct property, so the copy is changed and assigned back;
            // changing js alone would not reach the wheel.
            JointSpring js = w.suspensionSpring;
            js.damper += damper;
            w.suspensionSpring = js;
        }
    }

    protected virtual void RefreshHpUI()
    {

    }

    /// <summary>
    /// 获取HP百分比
    /// </summary>
    /// <returns></returns>
    public float GetHPPercent()
    {
        // For example, 45 Hp of 150 gives 0.3, the level where AddHp starts the repeating warning.
        return CurrentHp / _CarConfig.HpMax;
    }

    /// <summary>
    /// 满血
    /// </summary>
    public void FillHp()
    {
        // Sets Hp directly, so invincibility and the death check in AddHp do not apply.
        CurrentHp = _CarConfig.HpMax;
        if (GetBodyControl() != null)
        {
            GetBodyControl().SetState(1);
        }

        if (GetCarControlType() == DefineEnum.CarControlType.Player)
        {
            CInstance<BattleFieldManager>.GetInstance().MainUI.RefreshHp(CurrentHp / _CarConfig.HpMax);
        }
        // Stops the shared HUD warning for any car type, not only the player.
        CInstance<BattleFieldManager>.GetInstance().MainUI.GetWarningCtrl().StopRepeatWarning();
    }

    /// <summary>
    /// 填满氮气
    /// </summary>
    public void FillNitrogen()
    {
        CurrentNitrogen = _CarConfig.NitrogenMax;
        CInstance<BattleFieldManager>.GetInstance().MainUI.RefreshNitrogen(GetNitrogenPercentage());
    }

    /// <summary>
    /// 增加金币数
    /// </summary>
    /// <param name="count"></param>
    public void AddGold(int count)
    {
        // GoldCount only grows here and is reset to 0 in _InitCarsValue; the HUD shows the added
        // amount only for the player.
        GoldCount += count;
        if (GetCarControlType() == DefineEnum.CarControlType.Player)
        {
            CInstance<BattleFieldManager>.GetInstance().MainUI.AddScoreNum(count);
        }
    }

    /// <summary>
    /// 是否存活
    /// </summary>
    /// <returns></returns>
    public bool isAlive()
    {
        return IsAlive;
    }

    /// <summary>
    /// 获取车子的控制类型
    /// </summary>
    /// <returns></returns>
    public DefineEnum.CarControlType GetCarControlType()
    {
        return _CarControlType;
    }

    /// <summary>
    /// 刷新玩家的子弹显示
    /// </summary>
    /// <param name="count"></param>
    /// <param name="max"></param>
    /// <param name="cd"></param>
    public void ChangeBulletDisplay(int count, int max, float cd)
    {
        if (_CarControlType == DefineEnum.CarControlType.Player)
        {
            CInstance<BattleFieldManager>.GetInstance().MainUI.RefreshBulletDisplay(count, max, cd);
        }
    }

    #endregion

    #region 公开成员变量
    /// <summary>
    /// 车子的实体集合
    /// </summary>
    [HideInInspector]
    public List<GameObject> DisplayModels = new List<GameObject>();

    /// <summary>
    /// 当前是否处于重生状态
    /// </summary>
    [HideInInspector]
    public bool IsResting = true;
     
    /// <summary>
    /// 附加的属性集合
    /// </summary>
    [HideInInspector]
    public AdditionStruct Additions;

    /// <summary>
    /// 装载Buff的容器
    /// </summary>
    [HideInInspector]
    public Transform BuffGroup;

    #endregion

    #region 中心点控制
    /// <summary>
    /// 在本体车的中心点
    /// </summary>
    public Transform CenterMass;

    /// <summary>
    /// 在Editor调节的中心点
    /// </summary>
    public Vector3 CenterMassPoint;

    protected Rigidbody SelfRigidBody;
    private Transform MassCenter;
    private WheelMoveControl[] Wheels;
    /// <summary>
    /// False until _InitCarsValue, cleared by ToDie and set again by Renascence_CallBack; weapon
    /// calls and incoming damage are gated on it.
    /// </summary>
    protected bool IsAlive;
    private bool CenterToBottom;
    private int GoldCount;
    #endregion

    /// <summary>
    /// Init overwrites this default with its Type argument, which itself defaults to Participant.
    /// </summary>
    protected DefineEnum.CarControlType _CarControlType = DefineEnum.CarControlType.Player;

    protected virtual void Awake()
    {

    }

    private void Update()
    {
        // 中心点检测
        _CheackCenterMassForRot();

        // 撞测试
        if (GetCarControlType() == DefineEnum.CarControlType.Player && Input.GetKeyDown("1"))
        {
            // Pressing 1 deals damage equal to the player's current Hp, sending the car through
            // the full death path unless it is invincible.
            AddHp(-CurrentHp);
        }
    }

    /// <summary>
    /// 变为玩家
    /// </summary>
    public void SetToPlayer()
    {
        // Registers this car as the battlefield's player car, so AI kills pay gold to it.
        CInstance<BattleFieldManager>.GetInstance().PlayerCar = this;
        _CarControlType = DefineEnum.CarControlType.Player;
    }

    /// <summary>
    /// 变成参与者
    /// </summary>
    public void SetToParticipant()
    {
        _CarControlType = DefineEnum.CarControlType.Participant;
    }

    public void SetBoss()
    {
        _CarControlType = DefineEnum.CarControlType.Boss;
    }

    #region 汽车初始化
    /// <summary>
    ///  汽车初始化。检查引用，载入数据，刷新数据
    /// </summary>
    public virtual void Init(CarConfig config, DefineEnum.CarControlType Type = DefineEnum.CarControlType.Participant)
    {
        _CarConfig = config;
        _CarControlType = Type;

        //刚体引用
        SelfRigidBody = GetComponent<Rigidbody>();
        if(Type == DefineEnum.CarControlType.Player)
        {
            // The player car starts kinematic, with its rotation zeroed, so physics does not move
            // it until UseRigidBody.
            UnUseRigidBody();
        }

        // WheehMoveControl的功能初始化
        Wheels = GetMoveControl().GetWheels().ToArray();

        // Buff容器创建
        BuffGroup = transform.Find("Buffs");

        // 附加属性的创建
        Additions = new AdditionStruct();

        // 载入本体车的所有子Image显示
        if (DisplayModels.Count == 0)
        {
            // Only filled when empty, so a second Init does not add the same sprites twice; ToDie
            // and Renascence hide and flicker these objects.
            SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < sprites.Length; i++)
            {
                DisplayModels.Add(sprites[i].gameObject);
            }
        }   

        // Runs last because it needs the config, the wheel array and the controls gathered above.
        _InitCarsValue();
    }
    
    /// <summary>
    /// 获取汽车的Config参数
    /// </summary>
    /// <returns></returns>
    public CarConfig GetConfig()
    {
        return _CarConfig;
    }

    /// <summary>
    /// Order matters: wheels get their values and owner before their own Init, and IsAlive turns
    /// true before the Hp and nitrogen values are refilled.
    /// </summary>
    void _InitCarsValue()
    {
        // 轮子初始化
        for (int i = 0; i < Wheels.Length; i++)
        {
            WheelMoveControl wheel = Wheels[i];
            wheel.enabled = true;

            // 动力、刹车
            wheel.MyValue.BaseMotor = _CarConfig.BaseMotor;
            wheel.MyValue.BaseBreak = _CarConfig.BaseBreak;
            wheel.MyValue.MaxRpm = _CarConfig.MaxRPM;
            wheel.SelfCar = this;
            wheel.Init();
        }

        // 状态初始化
        GetStateControl().Init();

        // 移动ControlInit
        GetMoveControl().Init();

        // 转向初始化
        RotateControl rc = GetRotateControl();
        rc.RotateForceMax = _CarConfig.RotateForceMax;
        rc.RotateForceAddition = _CarConfig.RotateForceAddition;
        rc.Init();

        // 中心点的初始化
        SelfRigidBody.centerOfMass = CenterMassPoint;
        // The editor-set point becomes the rigidbody's centre of mass, and the CenterMass marker,
        // which must be assigned, is moved there and hidden.
        CenterMass.localPosition = SelfRigidBody.centerOfMass;
        CenterMass.gameObject.SetActive(false);

        // 另一个中心点的获取
        if(MassCenter)
        {
            MassCenter.transform.localPosition = SelfRigidBody.centerOfMass;
        }

        IsAlive = true;

        // 涡轮登参数刷新
        CurrentHp = _CarConfig.HpMax;
        CurrentAccelerator = _CarConfig.AcceleratorMax;
        CurrentNitrogen = _CarConfig.NitrogenMax;
        GoldCount = 0;
        InvincibleCount = 0;

        // 碰撞信息
        if(_CarControlType != DefineEnum.CarControlType.Boss)
        {
            _AddBodyCollider();
        }

        // Switches the accelerator effect on and clears IsResting, marking the car ready.
        GetEffectControl().SetAcceleratorEffect(true);
        IsResting = false;
    }

    /// <summary>
    /// 检查车子的中心点，做上下车子的旋转事件
    /// </summary>
    void _CheackCenterMassForRot()
    {
    }



    /// <summary>
    /// 让中心点朝下、切换中心点的功能
    /// </summary>
    /// <param name="state"></param>
    public void ChangeCenterToBottom(bool state)
    {
    }



    /// <summary>
    /// 使用刚体功能
    /// </summary>
    public void UseRigidBody()
    {
        SelfRigidBody.isKinematic = false;
    }

    /// <summary>
    /// 停止使用刚体
    /// </summary>
    public void UnUseRigidBody()
    {
        // Zeroes the local rotation before turning physics off, so the car is upright while
        // kinematic.
        transform.localRotation = Quaternion.Euler(Vector3.zero);
        SelfRigidBody.isKinematic = true;
    }

    /// <summary>
    /// 获取rigidbody组件
    /// </summary>
    /// <returns></returns>
    public Rigidbody GetRigidBody()
    {
        return SelfRigidBody;
    }
    #endregion

    #region 武器管理

    /// <summary>
    /// 根据方向开关火
    /// </summary>
    /// <param name="state"></param>
    /// <param name="direction"></param>
    public void ChangeFire(bool state, int direction = 1)
    {
        // Dead cars ignore fire commands; the other weapon methods below make the same check.
        if (!IsAlive)
        {
            return;
        }

        List<WeaponBase> sWeaponList = GetWeapons();
        for (int i = 0; i < sWeaponList.Count; i++)
        {
            sWeaponList[i].ChangeFire(state, direction);
        }
    }


    /// <summary>
    /// 根据方向开关绘制
    /// </summary>
    /// <param name="state"></param>
    /// <param name="direction"></param>
    public void ChangeToDraw(bool state, int direction = 1)
    {
        if (!IsAlive)
        {
            // A dead car also switches off the shared bullet-path drawer before returning.
            CInstance<BattleFieldManager>.GetInstance().BulletPathDrawer.DrawEnabled = false;
            return;
        }
        List<WeaponBase> sWeaponList = GetWeapons();
        for (int i = 0; i < sWeaponList.Count; i++)
        {
            sWeaponList[i].ChangeToDraw(state, direction);
        }
    }

    /// <summary>
    /// 根据方向开火
    /// </summary>
    /// <param name="TargetScenePos"></param>
    public void FireWithDirection(Vector3 TargetScenePos)
    {
        if (!IsAlive)
        {
            return;
        }
        List<WeaponBase> sWeaponList = GetWeapons();
        for (int i = 0; i < sWeaponList.Count; i++)
        {
            sWeaponList[i].FireWithDirection(TargetScenePos);
        }
    }
    /// <summary>
    /// 直接开火，不需要目标地点
    /// </summary>
    public void FireWithButton()
    {
        if (!IsAlive)
        {
            return;
        }
        List<WeaponBase> sWeaponList = GetWeapons();
        for (int i = 0; i < sWeaponList.Count; i++)
        {
            sWeaponList[i].FireWithButton();
        }
    }
    #endregion

    #region 创建车子死亡

    /// <summary>
    /// 自己死亡
    /// </summary>
    /// <param name="TimeLater">销毁延迟时间</param>
    public virtual void ToDie(float TimeLater = 0, DeathReason reason = DeathReason.HP)
    {
        // The guard means a second call for the same death does nothing.
        if(!IsAlive)
        {
            return;
        }

        // 武器停止射击
        ChangeFire(false);

        IsAlive = false;

        // 状态修改
        GetStateControl().ChangeState(DefineEnum.PlayerState.Die);

        // 刚体不在使用
        UnUseRigidBody();

        // 正反转停止
        GetRotateControl().ChangeRotateState(false);

        // 尾气去掉
        GetEffectControl().CloseAllTailGas();

        // 机身显示去掉
        for(int i=0;i<DisplayModels.Count; i++)
        {
            DisplayModels[i].SetActive(false);
        }
        List<WeaponBase> mWeapons = GetWeapons();
        for(int i=0;i<mWeapons.Count; i++)
        {
            // Weapon models are hidden too; Renascence shows them again.
            mWeapons[i].GetModel().gameObject.SetActive(false);
        }

        // 背景烟雾播放
        GetEffectControl().Bomb(transform.position);

        // 爆炸动画
        GetEffectControl().DestoryAnim(transform.position);
        if (_CarControlType == DefineEnum.CarControlType.Player)
        {
            // A revive is offered only when the game mode is 2 and playerData.guidance is -1;
            // otherwise the camera zooms in and the game ends when the zoom finishes.
            int i = CInstance<GameManager>.GetInstance().GetGameMode();
            // Kept for either branch: a declined revive ends the run with this reason and its banner.
            cachedReason = reason;
            if(i == 2 && CInstance<DataManager>.GetInstance().playerData.guidance == -1)
            {
                SmoothFollowWithCameraBumper.Get(CInstance<BattleFieldManager>.GetInstance().PlayerCtr.gameObject).ZoomIn(null);
                CInstance<BattleFieldManager>.GetInstance().MainCamera.SetUpdateField(false);
                StartCoroutine(ShowDialogResurgence());
            }
            else
            {
                // 玩家死亡，游戏结束
                SmoothFollowWithCameraBumper.Get(CInstance<BattleFieldManager>.GetInstance().PlayerCtr.gameObject).ZoomIn(()=>{ coGameOver(); });
                CInstance<BattleFieldManager>.GetInstance().MainCamera.SetUpdateField(false); 
            }
            // Clears the player's low-Hp warning whichever branch ran.
            CInstance<BattleFieldManager>.GetInstance().MainUI.GetWarningCtrl().StopRepeatWarning();
        }
        else
        {
            // Overturned AI cars are not counted as kills, but every AI death removes the car,
            // shakes the camera and destroys it after TimeLater seconds.
            if(reason != DeathReason.OVER_TURNED)
            {
                CInstance<BattleFieldManager>.GetInstance().carDieCount++;
                //统计击杀敌人的数量
                CInstance<BattleFieldManager>.GetInstance().MainUI.killCarCount(CInstance<BattleFieldManager>.GetInstance().carDieCount);
            }
            CInstance<BattleFieldManager>.GetInstance().RemoveRobot(this);
            CInstance<BattleFieldManager>.GetInstance().MainCamera.Shake();
            Destroy(transform.gameObject, TimeLater);
        }
    }

    /// <summary>
    /// 弹出复活弹窗
    /// </summary>
    /// <returns></returns>
    IEnumerator ShowDialogResurgence()
    {
        // Waits 2 s, reports the car's destruction, waits 2 s more, then pauses and opens a
        // purchase dialog whose confirm and cancel callbacks are the two methods below.
        yield return new WaitForSeconds(2.0f);
        CInstance<BattleFieldManager>.GetInstance().GameOverByCarDestroy();
        yield return new WaitForSeconds(2.0f);
        CInstance<GameManager>.GetInstance().GamePause(true);
        CInstance<GameManager>.GetInstance().BuyByProductIdDialog(300008, EntersureResurgence, CancelResurgence);
    }
    /// <summary>
    /// 确认复活
    /// </summary>
    void EntersureResurgence()
    {
        SmoothFollowWithCameraBumper.Get(CInstance<BattleFieldManager>.GetInstance().PlayerCtr.gameObject).ZoomOut(() =>
        {
            // 玩家复活
            CInstance<BattleFieldManager>.GetInstance().MainCamera.SetUpdateField(true);
        });

        // Unpauses, starts the respawn flicker and refills Hp and nitrogen; IsAlive only turns
        // true when the flicker callback runs.
        CInstance<GameManager>.GetInstance().GamePause(false);
        Renascence();
        FillHp();
        FillNitrogen();
    }
    /// <summary>
    /// 取消复活
    /// </summary>
    void CancelResurgence()
    {
        SmoothFollowWithCameraBumper.Get(CInstance<BattleFieldManager>.GetInstance().PlayerCtr.gameObject).ZoomOut(() =>
        {
            CInstance<BattleFieldManager>.GetInstance().MainCamera.SetUpdateField(true);
        });

        // Declining restores the camera zoom and ends the match through coGameOver.
        coGameOver();
    }

    /// <summary>
    /// game over
    /// </summary>
    void coGameOver()
    {
        // A plain method, not a coroutine: it unpauses, stops the camera and ends the game with
        // the reason that ToDie cached.
        CInstance<GameManager>.GetInstance().GamePause(false);
        CInstance<BattleFieldManager>.GetInstance().MainCamera.SetStopOfEnd();
        CInstance<BattleFieldManager>.GetInstance().GameOver(cachedReason, 0f, false);
    }


    #endregion

    #region 创建车子重生
    /// <summary>
    /// Written by ToDie for the player car and read by coGameOver, possibly much later after the
    /// revive dialog.
    /// </summary>
    DeathReason cachedReason;
    
    /// <summary>
    /// 重生
    /// </summary>
    public void Renascence()
    {
        // IsResting marks the respawn window; the car is lifted 2 units, put at z 0 and turned
        // upright.
        IsResting = true;
        // 位置修改
        transform.position = new Vector3(transform.position.x, transform.position.y+2.0f, 0);

        // 左右摇摆
        transform.localEulerAngles = Vector3.zero;

        // 机身模型可见
        transform.gameObject.AddComponent<DisplayControl>().PlayTwinkle(0.2f,4, Renascence_CallBack, DisplayModels);

        // 武器可见
        List<WeaponBase> mWeapons = GetWeapons();
        for (int i = 0; i < mWeapons.Count; i++)
        {
            GameObject sModel = mWeapons[i].GetModel().gameObject;
            if (sModel != null)
            {
                sModel.SetActive(true);
                List<GameObject> sModelList = new List<GameObject>();
                sModelList.Add(sModel);
                // Each weapon model flickers on its own DisplayControl with the same callback as
                // the body.
                mWeapons[i].gameObject.AddComponent<DisplayControl>().PlayTwinkle(0.2f,4,Renascence_CallBack, sModelList);
            }
        }
        if(_CarControlType == DefineEnum.CarControlType.Player)
        {
            CInstance<BattleFieldManager>.GetInstance().PlayerCtr.NitrogenStop();
        }
        GetEffectControl().SetAcceleratorEffect(true);
        // Turns the accelerator effect back on and resets the weapons' bullets.
        GetWeaponControl().ResetWeaponBullets();
    }

    /// <summary>
    /// 重生回调
    /// </summary>
    void Renascence_CallBack()
    {
        // Several flickers call this; the IsAlive check lets only the first one restore physics,
        // and a car respawned while still alive is left as it is.
        if (IsAlive)
        {
            return;
        }

        IsResting = false;

        // 刚体支持
        UseRigidBody();
        IsAlive = true;
    }
    #endregion

    #region BUff操作
    /// <summary>
    /// Each buff is its own GameObject under BuffGroup, named after its type, and its BuffControl
    /// gets the car, value and duration.
    /// </summary>
    public void AddBuff(DefineEnum.AdditionTypeOfCar AdditionType, float Value, float Duration)
    {
        GameObject obj = new GameObject();
        obj.transform.parent = BuffGroup;
        obj.name = AdditionType.ToString();
        BuffControl b = obj.AddComponent<BuffControl>();
        b.Init(this, AdditionType, Value, Duration);
    }

    public void SetInvincible(bool state)
    {
        if(state)
        {
            InvincibleCount++;
        }
        else
        {
            InvincibleCount--;
        }
        
        // A negative count is only logged, not clamped.
        if(InvincibleCount < 0)
        {
            Debug.LogError("IsInvincible is error:  " + InvincibleCount);
        }
    }
    #endregion
}


//在角色上的碰撞器
public class CarBodyCollider : MonoBehaviour
{
    /// <summary>
    /// Must sit on the same GameObject as the car's Rigidbody and CarBase, which Awake looks up.
    /// </summary>
    private Rigidbody SelfBody;
    private CarBase SelfCar;
    private bool IsCollisioning;
    private float CollisionCountTime;
    public float BombSpeedLimit = 0.4f;

    void Awake()
    {
        SelfBody = GetComponent<Rigidbody>();
        SelfCar = GetComponent<CarBase>();
        IsCollisioning = false;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (SelfBody == null)
        {
            return;
        }
        
        if (ColliderWithTerrain(collision.gameObject))
        {
            if (SelfBody.velocity.magnitude > BombSpeedLimit)
            {
            }
        }
    }

    /// <summary>
    /// Adds up the time spent touching the terrain layer; once it passes 1.5 s the car is punished
    /// and the timer restarts.
    /// </summary>
    void OnCollisionStay(Collision collision)
    {
        if(collision.gameObject.layer == LayerMask.NameToLayer(DefineLayerName.TerrainLayerName))
        {
            CollisionCountTime += Time.deltaTime;
            float timeLimit = 1.5f;
            if (SelfCar.GetCarControlType() == DefineEnum.CarControlType.Participant)
            {
                timeLimit = 1.5f;
            }
            if (CollisionCountTime > timeLimit)
            {
                // Above 10% Hp the car loses 10% of HpMax and respawns, unless it is the player
                // and the match ends on overturning; at 10% or less it dies with the default HP
                // reason.
                if (SelfCar.GetHPPercent() > 0.1f)
                {
                    if(SelfCar.GetCarControlType() == DefineEnum.CarControlType.Player)
                    {
                        if(CInstance<BattleFieldManager>.GetInstance().GetGameOverConditions().OverTurned)
                        {
                            SelfCar.ToDie(0, DeathReason.OVER_TURNED);
                        }
                        else
                        {
                            SelfCar.AddHp(-0.1f, true);
                            SelfCar.Renascence();
                        }
                    }
                    else
                    {
                        SelfCar.AddHp(-0.1f, true);
                        SelfCar.Renascence();
                    }
                }
                else
                {
                    SelfCar.ToDie();
                }
                // With 0.02 s frames, for example, about 76 frames of contact pass before this
                // resets.
                CollisionCountTime = 0;
            }
        }
    }

    void OnCollisionExit(Collision collision)
    {
        // Leaving any collider, terrain or not, resets the contact timer.
        IsCollisioning = false;
        CollisionCountTime = 0;
    }

    /// <summary>
    /// 检测自己是否已经撞到地形上
    /// </summary>
    /// <param name="Selfobj"></param>
    /// <returns></returns>
    bool ColliderWithTerrain(GameObject other)
    {
        return other.layer == LayerMask.NameToLayer(DefineLayerName.TerrainLayerName);
    }
}


/// <summary>
/// Swaps the car's body sprite and damage effect into one of three tiers chosen from the Hp
/// fraction.
/// </summary>
public class CarBodyControl : MonoBehaviour
{
    [System.Serializable]
    public struct BodyOfState
    {
        /// <summary>
        /// SpriteRender的Sprite
        /// </summary>
        public Sprite MainBody;

        /// <summary>
        /// 损坏效果的GameObject
        /// </summary>
        public GameObject BrokenEffectObj;
    }

    // 各个状态下的贴图集合
    public List<BodyOfState> BodyStateList;

    // 本体UI的SpriteRender引用
    public SpriteRenderer MainBody;

    /// <summary>
    /// Starts at 0, so a first SetState at high Hp changes nothing; the tier-0 sprite must already
    /// be on MainBody.
    /// </summary>
    private int CurrentStateIndex;
    private GameObject CurrentGameObject;
    private CarBase SelfCar;
    private GameObject CurrentBrokenEffect;

    CarBase _GetCar()
    {
        if(SelfCar == null)
        {
            SelfCar = GetComponentInParent<CarBase>();
        }
        return SelfCar;
    }

    /// <summary>
    /// 根据HpPercentage来设置车子当前的状态
    /// </summary>
    /// <param name="HpPercentage"></param>
    public void SetState(float HpPercentage)
    {
        // Above 0.6 picks tier 0, 0.3 up to 0.6 picks tier 1 and 0.3 or less picks tier 2, e.g.
        // 0.45 picks tier 1.
        int TempIndex = 0;
        if(HpPercentage > 0.6f)
        {
            TempIndex = 0;
        }
        else if(HpPercentage <= 0.6f && HpPercentage > 0.3f)
        {
            TempIndex = 1;
        }
        else if(HpPercentage <= 0.3f)
        {
            TempIndex = 2;
        }

        if(TempIndex == CurrentStateIndex)
        {
            return;
        }

        // When the list has no entry for the tier, nothing changes and the index stays put, so a
        // later call tries again.
        if (TempIndex < BodyStateList.Count)
        {
            BodyOfState mStateData = BodyStateList[TempIndex];

            // 贴图替换
            MainBody.sprite = mStateData.MainBody;

            // 损坏的GameObject替换
            if(CurrentGameObject && CurrentGameObject.activeSelf)
            {
                CurrentGameObject.SetActive(false);
            }

            // The previous tier's effect is switched off before the new tier's effect, if it has
            // one, is switched on.
            if (CurrentBrokenEffect != null)
            {
                CurrentBrokenEffect.SetActive(false);
            }

            if(mStateData.BrokenEffectObj)
            {
                CurrentBrokenEffect = mStateData.BrokenEffectObj;
                CurrentBrokenEffect.SetActive(true);
            }

            CurrentStateIndex = TempIndex;
        }
    }

    /// <summary>
    /// 移动的车身控制初始化
    /// </summary>
    public void Init()
    {
        CurrentStateIndex = 0;
        CurrentBrokenEffect = null;
    }

    /// <summary>
    /// 设置车身颜色
    /// </summary>
    /// <param name="HueValue"></param>
    public void SetColor(float HueValue)
    {
        // Renderer.material gives this renderer its own material instance, so the hue change
        // affects only this car.
        MainBody.material.SetFloat("_Hue", HueValue);
    }
}
