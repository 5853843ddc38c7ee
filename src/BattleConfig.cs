using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Settings of the battle about to start, built for DataManager's SceneID and mode. Paths come from
/// the scene's Map row (roadImg, backImg, weatherImg, bossDistance); music, endless difficulty
/// steps, robot plane cooldown and the player's spring damper come from the BattleConfig table
/// (Resources/Data/BattleConfig.json), the row of the scene id or else the "default" row.
/// </summary>
public class BattleConfig
{
    public int SceneId;
    /// <summary>
    /// Resources folder holding Level01/MapGroup_01... terrain prefabs.
    /// </summary>
    public string TerrainPath;
    public string BackGroundPath;
    public string BackgroundMusicPath;
    public string WeatherEffectPath;
    /// <summary>
    /// Ascending x thresholds between the endless difficulty levels.
    /// </summary>
    public List<float> EndlessMapRule = new List<float>();
    /// <summary>
    /// Min and max seconds between two robot planes.
    /// </summary>
    public Vector2 RandomRobotPlaneCD;
    public CarConfig TempPlayerConfig = new CarConfig();

    GameMode Mode;
    float BossDistanceInterval;

    public BattleConfig()
    {
        SceneId = CInstance<DataManager>.GetInstance().SceneID;
        Mode = CInstance<DataManager>.GetInstance().mode;

        MapData map = CInstance<DataManager>.GetInstance().read.GetMapDataById(SceneId);
        if (map != null)
        {
            TerrainPath = map.roadImg;
            BackGroundPath = map.backImg;
            WeatherEffectPath = map.weatherImg;
            BossDistanceInterval = map.bossDistance;
        }

        JsonData table = LsTools.GetJsonByPath("Data/BattleConfig");
        if (table == null) return;
        JsonData row = table.ContainsKey(SceneId.ToString()) ? table[SceneId.ToString()] : table["default"];
        BackgroundMusicPath = row["music"].ToString();
        for (int i = 0; i < row["endlessMapRule"].Count; i++)
        {
            EndlessMapRule.Add(float.Parse(row["endlessMapRule"][i].ToString()));
        }
        RandomRobotPlaneCD = new Vector2(float.Parse(row["robotPlaneCD"][0].ToString()), float.Parse(row["robotPlaneCD"][1].ToString()));
        TempPlayerConfig.SpringDamper = float.Parse(row["springDamper"].ToString());
    }

    /// <summary>
    /// Endless maps add terrain without end and bring a boss every GetBossDistanceInterval.
    /// </summary>
    public bool IsEndLessType()
    {
        return Mode == GameMode.ENDLESS_MODE;
    }

    /// <summary>
    /// Prefab of the boss now due (the Boss table's sideImg).
    /// </summary>
    public string GetBossPath()
    {
        return CInstance<BattleFieldManager>.GetInstance().GetBossData().Path;
    }

    public float GetBossDistanceInterval()
    {
        return BossDistanceInterval;
    }
}
