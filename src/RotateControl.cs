/*
 * Handles a car's mid-air flips and its upright correction. While a roll is held, RollUpdate ramps
 * the rotation speed up to a cap and turns the car about x, but only while it is off the terrain.
 * Each full 360° counts a front or back roll and adds one spurt, and touching ground ends the
 * roll. Separately, BruteRotate nudges participant robots' x angle back toward upright every
 * frame. Init must run first to fetch the Rigidbody that StartRoll uses.
 */
using UnityEngine;

public class RotateControl : MonoBehaviour
{
    public float RotateForceMax;
    public float RotateForceAddition;
    private float CurrentRotateSpeed;
    private CarBase SelfCar;
    private Rigidbody SelfRigidBody;
    private bool IsLockRotate;
    private bool CanRotateByTouch;
    private float RotateCache;
    private float LastRotationValue;
    void Update()
    {

        this.BruteRotate();
    }

    public void Init()
    {
        SelfRigidBody = GetComponent<Rigidbody>();
        IsLockRotate = false;
        CanRotateByTouch = true;
    }

    CarBase _GetCar()
    {
        if (SelfCar == null)
        {
            SelfCar = this.GetComponent<CarBase>();
        }
        return SelfCar;
    }

    public void RollUpdate(DefineEnum.RotateDirection dir)
    {
        // The speed grows by RotateForceAddition per second up to RotateForceMax. For example,
        // with an addition of 360 and a max of 720, the speed is 360 degrees per second after 1 s
        // and capped after 2 s. StopRoll resets it to 0.
        if (CurrentRotateSpeed < RotateForceMax)
        {
            CurrentRotateSpeed += Time.deltaTime * RotateForceAddition;
            if (CurrentRotateSpeed > RotateForceMax)
            {
                CurrentRotateSpeed = RotateForceMax;
            }
        }
        if (_GetCar().GetMoveControl().IsBreakAwayFromTerrain())
        {
            float rotateStep = CurrentRotateSpeed * Time.deltaTime;
            switch (dir)
            {
                case DefineEnum.RotateDirection.Front:
                    _GetCar().transform.Rotate(rotateStep, 0, 0);
                    RotateCache += rotateStep;
                    break;
                case DefineEnum.RotateDirection.Back:
                    _GetCar().transform.Rotate(-rotateStep, 0, 0);
                    RotateCache -= rotateStep;
                    break;
            }
            // RotateCache is signed, so turning back partway cancels progress. It resets after
            // each counted roll.
            if (Mathf.Abs(RotateCache) >= 360f)
            {
                if (RotateCache > 0)
                {
                    CInstance<BattleFieldManager>.GetInstance().GetClearingData().FrontRoll += 1;
                }
                else
                {
                    CInstance<BattleFieldManager>.GetInstance().GetClearingData().BackRoll += 1;
                }
                _GetCar().GetMoveControl().AddSpurtCache(1);
                RotateCache = 0;
            }
        }
        else
        {
            StopRoll();
        }
    }

    public void StartRoll()
    {
        
        LastRotationValue = _GetCar().transform.rotation.x;
        // Any existing spin is halved before the driven rotation begins, and the car's center
        // switches to the bottom. StopRoll switches the center back.
        SelfRigidBody.angularVelocity *= 0.5f;
        _GetCar().ChangeCenterToBottom(true);
    }

    public void StopRoll()
    {
        CurrentRotateSpeed = 0;
        RotateCache = 0;
        _GetCar().ChangeCenterToBottom(false);
    }

    void ChangeRotationFreeze(bool state)
    {
        // True freezes all rotation. False leaves x rotation free. Z position stays frozen either
        // way.
        if (state)
        {
            SelfRigidBody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
        }
        else
        {
            SelfRigidBody.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionZ;
        }
        IsLockRotate = state;
    }

    public void ChangeRotateState(bool state)
    {
        CanRotateByTouch = state;
    }

    void BruteRotate()
    {
        //强制修正rotationX到重力位置
        if (_GetCar().GetCarControlType() != DefineEnum.CarControlType.Participant)
        {
            return;
        }
        // Only for participant robots that are not resting. Other car types return early.
        if (!_GetCar().IsResting)
        {
            float angleX = _GetCar().transform.localEulerAngles.x;
            // Readings from 180 to 345 step up one degree per frame toward 360, so 300 becomes
            // 301. Readings from 15 to 75 step down toward 15, and 75 to 90 snap to 70.
            if (angleX < 345 && angleX > 180)
            {
                angleX += 1;
            }
            else if (angleX < 75 && angleX > 15)
            {
                angleX -= 1;
            }
            else if (angleX >= 75 && angleX <=90)
            {
                angleX = 70;
            }
            // Only negative readings step up here; 0 to 15 counts as upright and is left as it is.
            else if (angleX >= -75 && angleX < -15)
            {
                angleX += 1;
            }
            else if (angleX <= -75)
            {
                angleX = -70;
            }
            else
            {
                return;
            }
            // Writing the angle back also zeroes the y and z rotation.
            _GetCar().transform.localEulerAngles = new Vector3(angleX, 0, 0);
        }
    }
}
