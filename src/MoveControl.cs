/*
 * Moves one car: it tracks whether the car touches terrain, keeps it from rolling back too far,
 * pushes it with impulses up to a speed set by SpeedLevel, runs the nitrogen boost and caps its x
 * velocity. Update runs these in a fixed order: airborne countdown, backing clamp, speed logic,
 * then the player's distance display. Terrain triggers mark the car grounded and apply any queued
 * spurts on landing; OnTriggerStay keeps contact alive, and it lapses 0.05 seconds after contact
 * ends. SpeedLevel is 0 normally and 1 under nitrogen, buffs may add to it, and boss cars skip the
 * speed logic.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class MoveControl : MonoBehaviour {

    CarBase SelfCar;
    Rigidbody SelfRigibody;
    List<WheelMoveControl> Wheels;
    /// <summary>
    /// Scales the speed that _KeepSpurt pushes toward, ForceBySpeed × SpeedLevel km/h, so at level
    /// 0 no push is applied.
    /// </summary>
    public float SpeedLevel;//permission speed
    /// <summary>
    /// Seconds after the last terrain contact before the car counts as airborne.
    /// </summary>
    float BreakAwayTerrainCountdown = 0.05f;

    bool _IsBreaking;
    bool isSpeedUpByNitrogen;
    bool isSpeedUpByAccelerator;

    /// <summary>
    /// Spurts queued by AddSpurtCache and applied as one scaled impulse on the next landing.
    /// </summary>
    private int SpurtCacheCount = 0;
    Vector3 LastVelocity;
    bool LockMove;
    float BreakAwayTerrainCountdown_Count;
    bool _IsBreakAwayTerrain;
    /// <summary>
    /// Furthest x the car has reached minus BackingDistance; the car is never allowed behind it.
    /// Init resets it to 0.
    /// </summary>
    float BackingLimitX;
    /// <summary>
    /// When false, _KeepSpurt adds no impulses; set through ChangeMove.
    /// </summary>
    bool IsKeepSpurt;

    /// <summary>
    /// Set during the boss fight; for the player it swaps the speed cap for a fixed 15 reached
    /// gradually, and it turns _KeepSpurt off.
    /// </summary>
    public bool isUniforMotioin;

    void Awake()
    {
        // The rigidbody comes from this object or a parent; the car counts as airborne until its
        // first terrain trigger.
        SelfRigibody = GetComponentInParent<Rigidbody>();
        LockMove = false;
        _IsBreakAwayTerrain = true;
        isSpeedUpByNitrogen = false;
        isSpeedUpByAccelerator = false;
        SpeedLevel = 0;
        IsKeepSpurt = true;
    }


    void Update()
    {
        _CheakBreakAwayFromTerrainUpdate();
        _UpdateBackingDistance();
        _SpeedUpUpdate();
        _DistanceUpdate();
    }
    void OnTriggerEnter(Collider other)
    {
        //离开地面的判断条件，然后播放声音，粒子效果
        if (other.gameObject.layer == LayerMask.NameToLayer(DefineLayerName.TerrainLayerName))
        {
            // On terrain contact: apply queued spurts, mark the car grounded, restart the
            // countdown, switch to the Move state and call the rotate control with true.
            StateControl TheStateControl = _GetCar().GetStateControl();

            _GetCar().GetMoveControl().CheackIsChangeSpeed();

            _IsBreakAwayTerrain = false;
            BreakAwayTerrainCountdown_Count = BreakAwayTerrainCountdown;
            TheStateControl.ChangeState(DefineEnum.PlayerState.Move);
            _GetCar().GetRotateControl().ChangeRotateState(true);//改变车的方向
        }
    }

    void OnTriggerStay(Collider other)
    {
        //离开地面的判断条件，然后播放声音，粒子效果
        if (other.gameObject.layer == LayerMask.NameToLayer(DefineLayerName.TerrainLayerName))
        {
            // Refreshing the countdown on each frame of contact keeps the car grounded.
            _IsBreakAwayTerrain = false;
            BreakAwayTerrainCountdown_Count = BreakAwayTerrainCountdown;
        }
    }

    /// <summary>
    /// Lazy lookup of the owning car; Spurt, StartMove and _DistanceUpdate read SelfCar directly,
    /// so they depend on this having run first, which Update's earlier steps do each frame.
    /// </summary>
    CarBase _GetCar()
    {
        if (SelfCar == null)
        {
            SelfCar = GetComponentInParent<CarBase>();
        }
        return SelfCar;

    }

    /// <summary>
    /// Built once, on the first call, from active children that are isUsed and enabled; wheels
    /// changed later are not reflected.
    /// </summary>
    public List<WheelMoveControl> GetWheels()
    {
        if (Wheels == null)
        {
            Wheels = new List<WheelMoveControl>();
            WheelMoveControl[] wheels = _GetCar().GetComponentsInChildren<WheelMoveControl>(false);
            foreach (WheelMoveControl w in wheels)
            {
                if (w.isUsed && w.enabled)
                {
                    Wheels.Add(w);
                }
            }
        }
        return Wheels;
    }

    public void Break(bool b)
    {
        List<WheelMoveControl> wheels = GetWheels();
        for (int i = 0; i < wheels.Count; i++)
        {
            wheels[i].Break(b);
        }
    }

    public bool IsBreaking()
    {
        return _IsBreaking;
    }

    public void AddSpurtCache(int Times = 1)
    {
        SpurtCacheCount += Times;
    }

    /// <summary>
    /// Applies all queued spurts as one impulse: three queued with ImpulseForce 500 give a single
    /// impulse of 1500.
    /// </summary>
    public void CheackIsChangeSpeed()
    {
        if (SpurtCacheCount > 0)
        {
            Spurt(SpurtCacheCount);
            SpurtCacheCount = 0;
        }
    }
    /// <summary>
    /// Impulse along the rigidbody's forward axis scaled by ImpulseForce and Level, so Level −1
    /// pushes backward; skipped when SpeedLevel is exactly 1 and the car is airborne.
    /// </summary>
    void Spurt(float Level = 1)
    {
        if (SpeedLevel == 1 && IsBreakAwayFromTerrain())
        {
            return;
        }
        SelfCar.GetComponent<Rigidbody>().AddForce(SelfRigibody.transform.forward * SelfCar.GetConfig().ImpulseForce * Level, ForceMode.Impulse);
    }


    //根据速度的不同有不同的力
    void _KeepSpurt()
    {
        // Pushes only while speed is under ForceBySpeed × SpeedLevel km/h, e.g. 35 × 1 = 35 km/h,
        // about 9.7 m/s; braking reverses the push.
        if (!IsKeepSpurt||isUniforMotioin) return;
        if (_GetSpeedKmh() < SelfCar.GetConfig().ForceBySpeed * SpeedLevel)
        {
            if (_GetCar().GetMoveControl().IsBreaking())
            {
                Spurt(-1);
            }
            else
            {
                Spurt();
            }
        }

    }

    void _SpeedUpUpdate()
    {
        // Dead cars and boss cars skip all speed logic.
        if (!_GetCar().isAlive()) return;

        if (_GetCar().GetCarControlType()== DefineEnum.CarControlType.Boss)
        {
            return;
        }
        _KeepSpurt();
        if (isSpeedUpByNitrogen)
        {
            _GetCar().GetEffectControl().SetNitorgenEffect(true);
            _GetCar().LossNitrogen();
            // When nitrogen runs out it is stopped, and the speed cap below is skipped for that
            // frame unless uniform motion is on.
            if(_GetCar().GetNitrogenPercentage()==0)
            {
                NitrogenStop();
                if(!isUniforMotioin) return;
            }
        }
        else
        {
            _GetCar().AutoRecoverNitrogen();
        }

        //限速
        if (_GetCar().GetCarControlType() == DefineEnum.CarControlType.Player)
        {

            // Player cap by priority: uniform motion fixed at 15, then NitrogenMaxSpeed, else
            // AcceleratorMaxSpeed.
            float MaxSpeed = 0f ;
            if (isUniforMotioin)
            {
                MaxSpeed = 15f;
            }
            else if (isSpeedUpByNitrogen)
            {
                MaxSpeed = _GetCar().GetConfig().NitrogenMaxSpeed;
            }
            else
            {
                MaxSpeed = _GetCar().GetConfig().AcceleratorMaxSpeed;
            }
            float CacheX = SelfRigibody.velocity.x;
            float step = Time.deltaTime * 50;
            if (MaxSpeed != CacheX)
            {
                // Uniform motion steers x velocity toward 15 by 50 × deltaTime per frame and snaps
                // to it within 0.5, e.g. at deltaTime 0.02 a speed of 17.3 becomes 16.3, then
                // 15.3, then 15; otherwise the cap only clamps speeds above it.
                if(isUniforMotioin)
                {
                    float dis = MaxSpeed - CacheX;
                    if (Mathf.Abs(dis) < 0.5f)
                    {
                        CacheX = MaxSpeed;
                    }
                    else if (CacheX - step > MaxSpeed)
                    {
                        CacheX -= step;
                    }
                    else if (CacheX + step < MaxSpeed)
                    {
                        CacheX += step;
                    }
                    SelfRigibody.velocity = new Vector3(CacheX, SelfRigibody.velocity.y, SelfRigibody.velocity.z);
                }
                else if(CacheX> MaxSpeed)
                {
                    CacheX = MaxSpeed;
                    SelfRigibody.velocity = new Vector3(CacheX, SelfRigibody.velocity.y, SelfRigibody.velocity.z);
                }
            }
        }
        else if (SpeedLevel == 0)
        {
            // Non-player cars are capped at AIMaxSpeed only at SpeedLevel 0.
            float AIMaxSpeed = _GetCar().GetConfig().AIMaxSpeed;
            if (SelfRigibody.velocity.x > AIMaxSpeed)
            {
                SelfRigibody.velocity = new Vector3(AIMaxSpeed, SelfRigibody.velocity.y, SelfRigibody.velocity.z);
            }

        }
        else if (SpeedLevel == 1)
        {
            //所有速度段能到达这里
        }
    }

    public void Accelerator()
    {
        // Does nothing if the car is dead or already accelerating; it clears the nitrogen flag and
        // raises the speed level of enabled wheels only.
        if (!_GetCar().isAlive()||isSpeedUpByAccelerator) return;
        isSpeedUpByAccelerator = true;
        isSpeedUpByNitrogen = false;
        List<WheelMoveControl> wheels = GetWheels();
        for (int i = 0; i < wheels.Count; i++)
        {
            if (wheels[i].enabled)
            {
                wheels[i].SpeedLevelChange(true);
            }
          
        }
    }
    public void AcceleratorStop()
    {
        isSpeedUpByAccelerator = false;
        List<WheelMoveControl> wheels = GetWheels();
        for (int i = 0; i < wheels.Count; i++)
        {
            if (wheels[i].enabled)
            {
                wheels[i].SpeedLevelChange(false);
            }
        }
        _GetCar().GetEffectControl().SetAcceleratorEffect(false);
    }

    public void Nitrogen()
    {
        if (!_GetCar().isAlive()|| isSpeedUpByNitrogen) return;
        List<WheelMoveControl> wheels = GetWheels();
        for (int i = 0;i< wheels.Count;i++)
        {
            wheels[i].SpeedLevelChange(true);
        }
        // The next line overwrites this increment, so SpeedLevel ends at exactly 1 whatever it
        // was.
        _ChangeSpeedLevel(true);
        SpeedLevel = 1;
        _GetCar().GetEffectControl().SetNitorgenEffect(true);
        isSpeedUpByNitrogen = true;
        isSpeedUpByAccelerator = false;
        
    }

    public void NitrogenStop()
    {
        // Acts only while nitrogen is on, and leaves SpeedLevel at 0 even if buffs had raised it.
        if (isSpeedUpByNitrogen)
        {
            List<WheelMoveControl> wheels = GetWheels();
            for (int i = 0; i < wheels.Count; i++)
            {
                wheels[i].SpeedLevelChange(false);
            }
            _GetCar().GetEffectControl().SetNitorgenEffect(false);
            isSpeedUpByNitrogen = false;
            _ChangeSpeedLevel(false);
            SpeedLevel = 0;
        }
    }

    public bool IsNitrogenOpen()
    {
        return isSpeedUpByNitrogen;
    }

    void _ChangeSpeedLevel(bool LevelUp)
    {
        // Raising adds 1; lowering subtracts 1 but never goes below 0.
        if (LevelUp)
        {//level up
            SpeedLevel += 1;
        }
        else
        {
            SpeedLevel -= 1;
            if (SpeedLevel < 0)
            {
                SpeedLevel = 0;
            }
        }
    }

    public void SpeedUpForBuff(int levelAddition)
    {
        // Negative results are logged as errors but kept.
        SpeedLevel += levelAddition;
        if (SpeedLevel < 0)
        {//如果被buff成慢速，那么要注意所有涉及这些变量都有判断
            Debug.LogError("SpeedLevel is error:  " + SpeedLevel);
        }
    }

    public void ChangeDirection(int state)//0 back    1 ahead
    {
        List<WheelMoveControl> wheels = GetWheels();
        for (int i = 0; i < wheels.Count; i++)
        {
            wheels[i].ChangeDirection(state);
        }
    }

    public void StartMove()
    {
        SelfCar.UseRigidBody();
        SpeedLevel = 0;
    }


    //设置持续性加速
    public void ChangeMove(bool move)
    {
        if (IsKeepSpurt != move)
        {
            IsKeepSpurt = move ;
        }
    }

    public void AddForceByFinal()
    {
        // Fixed impulse of 1000 along world +x, whatever the car's facing.
        SelfRigibody.AddForce(Vector3.right * 1000, ForceMode.Impulse);
    }


    void _CheakBreakAwayFromTerrainUpdate()
    {
        // Counts down only while grounded; at 0 the car is marked airborne until the next terrain
        // trigger.
        if (!_IsBreakAwayTerrain)
        {
            BreakAwayTerrainCountdown_Count -= Time.deltaTime;
            if (BreakAwayTerrainCountdown_Count <= 0)
            {
                _IsBreakAwayTerrain = true;
            }
        }
    }

    public bool IsBreakAwayFromTerrain()
    {
        return _IsBreakAwayTerrain;
    }

    /// <summary>
    /// Ratchets BackingLimitX forward: after reaching x 100 with BackingDistance 20 the limit is
    /// 80, and a car rolling back to 79 is put at 80 with its x velocity zeroed.
    /// </summary>
    void _UpdateBackingDistance()
    {
        float newDis = _GetCar().transform.position.x - _GetCar().GetConfig().BackingDistance;
        if (newDis>BackingLimitX)
        {
            BackingLimitX = newDis;
        }
        if(_GetCar().transform.position.x < BackingLimitX)
        {
            SelfRigibody.velocity = new Vector3(0, SelfRigibody.velocity.y, SelfRigibody.velocity.z);
            _GetCar().transform.position = new Vector3(BackingLimitX, _GetCar().transform.position.y, _GetCar().transform.position.z);
        }
    }

    public void SetLockMove()
    {
        // While kinematic, the rigidbody ignores the impulses added by spurts.
        SelfRigibody.isKinematic = true;
    }

    public void SetUnLockMove()
    {
        SelfRigibody.isKinematic = false;
    }

    int _GetSpeedKmh()
    {
        // Only x velocity counts, converted from m/s to km/h and truncated: 9.9 m/s gives 35.
        return (int)Mathf.Abs(SelfRigibody.velocity.x * 3.6f);
        
    }

    void _DistanceUpdate()
    {
        if (SelfCar.GetCarControlType() == DefineEnum.CarControlType.Player)
        {
            // Only the player's car updates the distance display, using its world x.
            CInstance<BattleFieldManager>.GetInstance().MainUI.RefreshDistance(SelfCar.transform.position.x);
        }
    }

    public void Init()
    {
        // Resets the backing limit to 0; the next Update raises it again from the car's position.
        BackingLimitX = 0;
    }
}
