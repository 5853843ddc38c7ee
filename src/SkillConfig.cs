/// <summary>
/// One pickup skill of the Skill table.
/// </summary>
public class SkillConfig
{
    public string Id;
    /// <summary>
    /// Sprite shown on the skill button.
    /// </summary>
    public string Icon;
    public float InfluenceDuration;
    public float InfluenceValue;
    /// <summary>
    /// Seconds between two shots of the skill.
    /// </summary>
    public float InfluenceFrequency;
    public int InfluenceTimes;
}
