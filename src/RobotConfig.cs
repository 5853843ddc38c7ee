/// <summary>
/// One robot type of the Robot table.
/// </summary>
public class RobotConfig
{
    public string PrefabPath;
    /// <summary>
    /// Weapon table id of the robot's gun, as text.
    /// </summary>
    public string WeaponId;
    public float Hp;
    public int ScoreAddition;
    /// <summary>
    /// Attack cooldown handed to ParticipantControl.
    /// </summary>
    public float CDTime;
}
