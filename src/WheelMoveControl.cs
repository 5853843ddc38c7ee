/*
 * Applies motor and brake torque to one WheelCollider each frame. Init must run first to find the
 * WheelCollider, and SelfCar must be assigned from outside, because the motor torque reads its
 * additions. Without braking, the torque is BaseMotor times SpeedLevel plus the car's MotorMax
 * addition, in CurrentDirection. Break and SpeedLevelChange change those inputs, and the Temp
 * fields copy the results each frame.
 */
using UnityEngine;

public class WheelMoveControl : MonoBehaviour
{
    public struct StrWheelControlValue
    {
        public float BaseMotor;                           //中轮最大发动机力矩
        public float BaseBreak;                           //中轮刹车力矩
        public float MaxRpm;                                  //中轮最大转速
    }

    [HideInInspector]
    public CarBase SelfCar;
    [HideInInspector]
    public Rigidbody SelfBody;
    WheelCollider SelfWheel;
    public float CurrentDirection;
    public StrWheelControlValue MyValue;
    int SpeedLevel;
    bool isBreak;

    public float TempMotor;
    public float TempBreak;
    public float TempRPM;
    public float tempSpeed;
    public bool isUsed = true;

    void Awake()
    {
        SelfBody = GetComponentInParent<Rigidbody>();
    }

    void Update()
    {
        if (!isUsed)
        {
            // Once isUsed is false, the component disables itself and stops updating.
            this.enabled = false;
            return;
        }
        _MaxSpeedLimit();
    }

    void _MaxSpeedLimit()
    {
        float curSpeed = SelfBody.velocity.x;
        
        tempSpeed = curSpeed;
        if (isBreak)
        {
            //反方向
            if (SelfWheel.rpm < -300)
            {
                SelfWheel.motorTorque = 0;
            }
            else if (curSpeed > 1)
            {
                SelfWheel.brakeTorque = MyValue.BaseBreak;
                SelfWheel.motorTorque = 0;
            }
            else
            {
                SelfWheel.motorTorque = -MyValue.BaseBreak;
                SelfWheel.brakeTorque = 0;
            }
        }
        else
        {
            
            SelfWheel.brakeTorque = 0;
            SelfWheel.motorTorque = _GetMaxMotor() * CurrentDirection;
        }
        TempMotor = SelfWheel.motorTorque;
        TempBreak = SelfWheel.brakeTorque;
        TempRPM = SelfWheel.rpm;
    }

    public void ChangeDirection(int direction)
    {
        CurrentDirection = direction;
    }

    public void Break(bool b)
    {
        isBreak = b;
        if (!isBreak)
            SelfWheel.brakeTorque = 0;
    }

    float _GetMaxMotor()
    {
        // For example, BaseMotor 100 at level 2 with an addition of 50 gives 250. At level 0 only
        // the addition remains.
        return MyValue.BaseMotor * SpeedLevel + SelfCar.Additions.MotorMax;
    }

    public void SpeedLevelChange(bool LevelUp)
    {
        if (LevelUp)
        {
            SpeedLevel++;
            SelfWheel.brakeTorque = 0;
        }
        else
        {
            SpeedLevel--;
            // The level has a floor of 0 and no upper cap.
            if (SpeedLevel < 0)
            {
                SpeedLevel = 0;
            }
        }
    }

    public void Init()
    {
        SelfWheel = GetComponent<WheelCollider>();
        CurrentDirection = 1f;
        SpeedLevel = 0;
    }
}
