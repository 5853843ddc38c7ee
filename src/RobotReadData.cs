/*
 * Builds, once at construction, a dictionary from the Robot JSON table keyed by the numeric robot
 * id, turning each row's fields into a RobotConfig through their text form; GetRobotById then only
 * reads that dictionary.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Robot table (Resources/Data/Robot.json): robot id -> PrefabPath, WeaponId, Hp, ScoreAddition,
/// CDTime.
/// </summary>
public class RobotReadData
{
    Dictionary<int, RobotConfig> RobotDic = new Dictionary<int, RobotConfig>();

    public RobotReadData()
    {
        JsonData table = LsTools.GetJsonByPath("Data/Robot");
        // A null table leaves the dictionary empty, so every lookup gives null.
        if (table == null) return;
        foreach (string key in table.Keys)
        {
            JsonData row = table[key];
            RobotConfig config = new RobotConfig();
            config.PrefabPath = row["PrefabPath"].ToString();
            config.WeaponId = row["WeaponId"].ToString();
            config.Hp = float.Parse(row["Hp"].ToString());
            config.ScoreAddition = int.Parse(row["ScoreAddition"].ToString());
            config.CDTime = float.Parse(row["CDTime"].ToString());
            // Keys must be integer text and unique: int.Parse throws on anything else, Add on a
            // repeated id.
            RobotDic.Add(int.Parse(key), config);
        }
    }

    /// <summary>
    /// Null for an unknown id.
    /// </summary>
    public RobotConfig GetRobotById(int robotId)
    {
        RobotConfig config;
        return RobotDic.TryGetValue(robotId, out config) ? config : null;
    }
}
