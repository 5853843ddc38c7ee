/*
 * Fills a dictionary from the Skill JSON table when constructed, keyed by the string skill id;
 * each row becomes a SkillConfig whose Id is the row's own key, and GetSkillById looks ids up
 * there.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Skill table (Resources/Data/Skill.json): skill id ("Skill01".."Skill04") -> Icon,
/// InfluenceDuration, InfluenceValue, InfluenceFrequency, InfluenceTimes.
/// </summary>
public class SkillData
{
    Dictionary<string, SkillConfig> SkillDic = new Dictionary<string, SkillConfig>();

    public SkillData()
    {
        JsonData table = LsTools.GetJsonByPath("Data/Skill");
        // With a null table the dictionary stays empty and every lookup returns null.
        if (table == null) return;
        foreach (string key in table.Keys)
        {
            JsonData row = table[key];
            SkillConfig config = new SkillConfig();
            config.Id = key;
            config.Icon = row["Icon"].ToString();
            config.InfluenceDuration = float.Parse(row["InfluenceDuration"].ToString());
            config.InfluenceValue = float.Parse(row["InfluenceValue"].ToString());
            config.InfluenceFrequency = float.Parse(row["InfluenceFrequency"].ToString());
            config.InfluenceTimes = int.Parse(row["InfluenceTimes"].ToString());
            // A repeated key throws from Add, and a value that doesn't parse throws from Parse,
            // ending the constructor with the rows read so far.
            SkillDic.Add(key, config);
        }
    }

    /// <summary>
    /// Null for an unknown id.
    /// </summary>
    public SkillConfig GetSkillById(string id)
    {
        SkillConfig config;
        // A null id throws ArgumentNullException from TryGetValue instead of returning null.
        return SkillDic.TryGetValue(id, out config) ? config : null;
    }
}
