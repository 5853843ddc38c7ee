/// <summary>
/// One weapon of the Weapon table.
/// </summary>
public class WeaponDataConfig
{
    public string PrefabPath;
    /// <summary>
    /// Mounting type of the weapon, 71..73, naming its slot on the car.
    /// </summary>
    public int SlotIndex;
    public float Frequency;
    public int BulletStorage;
    public int OnceCount;
    public float Attack;
}
