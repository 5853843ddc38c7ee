/*
 * Turns player input calls (roll, nitro, brake, throttle, fire) into calls on the player's car and
 * on the camera's x offset. The car is fetched lazily from the BattleFieldManager singleton, and
 * this component registers itself there in Awake. Rolling and firing are held states: ToRoll and
 * Fire set a flag, and Update keeps forwarding it every frame until StopRoll or UnFire clears it.
 */
using UnityEngine;

public class PlayerControl : MonoBehaviour
{
    CarBase SelfCar;

    bool isFire;

    bool isRolling;
    DefineEnum.RotateDirection RollState;

    public GameObject testBackGround;
    public GameObject TestPlayerLayer;
    public GameObject WeatherLayer;
    /// <summary>
    /// Reads false while no car exists yet. The setter, by contrast, assumes a car is present.
    /// </summary>
    public bool isUniforMotioin
    {
        get
        {
            bool res = false;
            if (_GetCar()!=null)
            {
                res = _GetCar().GetMoveControl().isUniforMotioin;
            }
            return res;
        }
        set
        {
            _GetCar().GetMoveControl().isUniforMotioin = value;
        }
    }
    int Teststate;
    void Awake()
    {
        RollState = DefineEnum.RotateDirection.Stop;
        isRolling = false;
        CInstance<BattleFieldManager>.GetInstance().PlayerCtr = this;
        isFire = false;
        Teststate = 0;
    }

    void Update()
    {
        _RollUpdate();
        _FireUpdate();
    }

    
    void OnGUI()
    {
    }

    CarBase _GetCar()
    {
        // The car is cached on first success. While the manager has none, every call asks again.
        if (SelfCar == null)
        {
            SelfCar = CInstance<BattleFieldManager>.GetInstance().PlayerCar;
        }
        return SelfCar;
    }

    void _RollUpdate()
    {
        if (isRolling)
        {
            //选转状态处理通知车辆
            if (RollState == DefineEnum.RotateDirection.Front)
            {                
                _GetCar().GetRotateControl().RollUpdate(DefineEnum.RotateDirection.Front);
            }
            else if (RollState == DefineEnum.RotateDirection.Back)
            {
                _GetCar().GetRotateControl().RollUpdate(DefineEnum.RotateDirection.Back);
            }
        }
    }

    public void StopRoll()
    {
        // Only acts while rolling, so repeated stop calls never reach the rotate control.
        if (isRolling)
        {
            isRolling = false;
            RollState = DefineEnum.RotateDirection.Stop;
            _GetCar().GetRotateControl().StopRoll();
        }
    }

    public void ToRoll(DefineEnum.RotateDirection state)
    {
        isRolling = true;
        RollState = state;
        _GetCar().GetRotateControl().StartRoll();
    }

    public void Nitrogen()
    {
        // Nitro does nothing when the gauge is exactly zero. Otherwise the camera is shifted by
        // -1.
        if (_GetCar().GetNitrogenPercentage() == 0)
        {
            return;
        }
        _GetCar().GetMoveControl().Nitrogen();
        
        CInstance<BattleFieldManager>.GetInstance().MainCamera.ToOffsetX(-1);
    }

    public void NitrogenStop()
    {
        _GetCar().GetMoveControl().NitrogenStop();
        CInstance<BattleFieldManager>.GetInstance().MainCamera.ToOffsetX(0);
    }
    bool isDoBreak;
    public void Break(bool b)
    {
        // Repeated calls with the same value are ignored.
        if (isDoBreak == b)
        {
            return;
        }
        isDoBreak = b;
        // In uniform motion the car's brake is left alone, and only the camera offset reacts.
        if (!isUniforMotioin)
        {
            _GetCar().GetMoveControl().Break(b);
        }
        float speed = _GetCar().GetRigidBody().velocity.x;
        // The camera shifts by 1 in uniform motion and by -1 otherwise, but only while braking
        // with an x speed above 1.2. Releasing the brake, or braking slower than that, resets the
        // offset to 0.
        int direction = isUniforMotioin ? 1 : -1;
        if (b && Mathf.Abs(speed) > 1.2f)
        {
            CInstance<BattleFieldManager>.GetInstance().MainCamera.ToOffsetX(direction);
        }
        else
        {
            CInstance<BattleFieldManager>.GetInstance().MainCamera.ToOffsetX(0);
        }
    }

    public void Accelerator()
    {
        _GetCar().GetMoveControl().Accelerator();
    }

    public void AcceleratorStop()
    {
        _GetCar().GetMoveControl().AcceleratorStop();
    }

    public void Fire()
    {
        isFire = true;
    }

    public void UnFire()
    {
        isFire = false;
        CInstance<BattleFieldManager>.GetInstance().PlayerCar.ChangeFire(false, 1);
    }

    void _FireUpdate()
    {
        if (!isFire)
        {
            return;
        }
        // Firing is re-asserted every frame while held, always with direction 1.
        CInstance<BattleFieldManager>.GetInstance().PlayerCar.ChangeFire(true, 1);
    }

    void _FireUpdateByTouch()
    {

        bool isFired = false;

        // Fires toward the first touch that is not over the UI. Any touch whose 1000-unit ray from
        // the UI camera hits the UI layer ends the whole check without firing. After one shot, the
        // next loop pass returns.
        foreach (Touch touch in Input.touches)
        {
            if (isFired)
            {
                return;
            }
            if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved)
            {
                Camera uiCamera = CInstance<GameManager>.GetInstance()._uiCamera;

                Ray ray = uiCamera.ScreenPointToRay(touch.position);
                RaycastHit hit;
                bool isRayCast = Physics.Raycast(ray, out hit, 1000f, LayerMask.GetMask(DefineLayerName.UILayerName));
                if (isRayCast)
                {
                    return;
                }
                _GetCar().FireWithDirection(touch.position);
                isFired = true;
            }
        }
        return;
    }
}
