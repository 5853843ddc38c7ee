/// <summary>
/// Plain tuning values for a car, passed to CarBase.Init; MoveControl reads ImpulseForce per spurt,
/// ForceBySpeed as km/h per speed level, NitrogenMaxSpeed and AcceleratorMaxSpeed as player
/// x-velocity caps, AIMaxSpeed as the AI cap, and BackingDistance as the allowed roll-back.
/// </summary>
public class CarConfig
{
    public DefineEnum.DriveType DriveType;
    public float BaseMotor = 2000;
    public float AcceleratorLossPoint;
    public float BaseBreak = 20000;
    public int ScoreAddition;
    public float SpringDamper;
    public float MaxRPM =1200;
    public float ForceBySpeed = 35;
    public float ImpulseForce = 500;
    public float HpMax = 100;
    public float AcceleratorMax = 100;
    public float NitrogenMax = 100;
    public float NitrogenLossPoint = 10;
    public float NitrogenRecoverPoint = 10;
    public float NitrogenMaxSpeed = 40f;
    public float AcceleratorMaxSpeed = 15f;
    public float RotateForceMax = 300;
    public float RotateForceAddition = 300;
    public float BombSpeedLimit = 0.4f;

    public float BackingDistance = 20f;
    public float AIMaxSpeed = 12;
    public float SlipSpeed = 12;
    public float SlipRPM =1;
    public float UniforMotioinSpeed = 15;
}
