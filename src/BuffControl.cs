using UnityEngine;

/// <summary>
/// One timed buff on a car; it applies its effect in Init, removes it after the duration and then
/// destroys its own object.
/// </summary>
public class BuffControl : MonoBehaviour
{
    CarBase SelfCar;
    DefineEnum.AdditionTypeOfCar AdditionType;
    float Value;
    float TimeCount;
    bool IsRunning;

    public void Init(CarBase car, DefineEnum.AdditionTypeOfCar type, float value, float duration)
    {
        SelfCar = car;
        AdditionType = type;
        Value = value;
        TimeCount = duration;
        IsRunning = true;
        if (AdditionType == DefineEnum.AdditionTypeOfCar.Invincible)
        {
            SelfCar.SetInvincible(true);
        }
    }

    void Update()
    {
        if (!IsRunning)
        {
            return;
        }
        TimeCount -= Time.deltaTime;
        if (TimeCount <= 0)
        {
            IsRunning = false;
            if (AdditionType == DefineEnum.AdditionTypeOfCar.Invincible && SelfCar != null)
            {
                SelfCar.SetInvincible(false);
            }
            Destroy(gameObject);
        }
    }
}
