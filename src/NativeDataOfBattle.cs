/// <summary>
/// Singleton through CInstance holding robot, robot-map, weapon and skill data objects, each
/// created once when the singleton is constructed.
/// </summary>
public class NativeDataOfBattle : CInstance<NativeDataOfBattle>
{
    public RobotReadData RobotData;
    public RobotOfMapData MapForRobotData;
    public WeaponData Weapondata;
    public SkillData Skilldata;

    public NativeDataOfBattle()
    {
        RobotData = new RobotReadData();
        MapForRobotData = new RobotOfMapData();
        Weapondata = new WeaponData();
        Skilldata = new SkillData();
    }
}
