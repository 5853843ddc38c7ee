/*
 * Reads the Weapon JSON table into a dictionary keyed by the numeric weapon id, copying each row's
 * six fields into a WeaponDataConfig through their text form; GetWeaponById answers from that
 * dictionary afterwards.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Weapon table (Resources/Data/Weapon.json): weapon id (the Mounting id) -> PrefabPath,
/// SlotIndex, Frequency, BulletStorage, OnceCount, Attack.
/// </summary>
public class WeaponData
{
    Dictionary<int, WeaponDataConfig> WeaponDic = new Dictionary<int, WeaponDataConfig>();

    public WeaponData()
    {
        JsonData table = LsTools.GetJsonByPath("Data/Weapon");
        // A null table leaves the dictionary empty, so each lookup returns null.
        if (table == null) return;
        foreach (string key in table.Keys)
        {
            JsonData row = table[key];
            WeaponDataConfig config = new WeaponDataConfig();
            config.PrefabPath = row["PrefabPath"].ToString();
            config.SlotIndex = int.Parse(row["SlotIndex"].ToString());
            config.Frequency = float.Parse(row["Frequency"].ToString());
            config.BulletStorage = int.Parse(row["BulletStorage"].ToString());
            config.OnceCount = int.Parse(row["OnceCount"].ToString());
            config.Attack = float.Parse(row["Attack"].ToString());
            // A key that isn't integer text throws a FormatException and a repeated id throws from
            // Add; either aborts the constructor with only earlier rows kept.
            WeaponDic.Add(int.Parse(key), config);
        }
    }

    /// <summary>
    /// Null for an unknown id.
    /// </summary>
    public WeaponDataConfig GetWeaponById(int weaponId)
    {
        WeaponDataConfig config;
        return WeaponDic.TryGetValue(weaponId, out config) ? config : null;
    }
}
