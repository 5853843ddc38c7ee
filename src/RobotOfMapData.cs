/*
 * Reads the robot spawn table and fills MapDic by map id, parsing each row's Range, Interval and
 * RobotList arrays into one RobotOfMapConfig. The "default" row is held aside until every row is
 * read, then handed to each Map table id that still has no entry. If RobotOfMap fails to load,
 * MapDic stays empty; if Map fails or no default row exists, unlisted maps get no entry.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// RobotOfMap table (Resources/Data/RobotOfMap.json): scene id -> Range [[start, end], ...],
/// Interval [d, ...] and RobotList [[[chance, robotId], ...], ...], one entry per range. The
/// "default" row stands for every map of the Map table that has no row of its own.
/// </summary>
public class RobotOfMapData
{
    public Dictionary<int, RobotOfMapConfig> MapDic = new Dictionary<int, RobotOfMapConfig>();
    RobotOfMapConfig Default;

    public RobotOfMapData()
    {
        JsonData table = LsTools.GetJsonByPath("Data/RobotOfMap");
        if (table == null) return;
        foreach (string key in table.Keys)
        {
            JsonData row = table[key];
            RobotOfMapConfig config = new RobotOfMapConfig();
            for (int i = 0; i < row["Range"].Count; i++)
            {
                config.Range.Add(_ToVector2(row["Range"][i]));
            }
            for (int i = 0; i < row["Interval"].Count; i++)
            {
                config.Interval.Add(float.Parse(row["Interval"][i].ToString()));
            }
            for (int i = 0; i < row["RobotList"].Count; i++)
            {
                List<Vector2> robots = new List<Vector2>();
                for (int n = 0; n < row["RobotList"][i].Count; n++)
                {
                    robots.Add(_ToVector2(row["RobotList"][i][n]));
                }
                config.RobotList.Add(robots);
            }
            if (key == "default")
            {
                Default = config;
            }
            else
            {
                // Any key other than "default" must parse as an int, or the constructor throws.
                MapDic.Add(int.Parse(key), config);
            }
        }
        JsonData maps = LsTools.GetJsonByPath("Data/Map");
        if (Default == null || maps == null) return;
        foreach (string key in maps.Keys)
        {
            if (!MapDic.ContainsKey(int.Parse(key)))
            {
                // Default is shared by reference, so a change to one defaulted map's config shows
                // in all of them.
                MapDic.Add(int.Parse(key), Default);
            }
        }
    }

    Vector2 _ToVector2(JsonData pair)
    {
        // Each pair needs at least two elements; for example [2500, 3] becomes (2500, 3).
        return new Vector2(float.Parse(pair[0].ToString()), float.Parse(pair[1].ToString()));
    }
}
