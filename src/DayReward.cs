/// <summary>
/// Plain data record pairing a day-of-week slot with a reward id and count.
/// </summary>
public class DayReward
{
	public int weekOfDay;
	public int RewardId;
	public int RewardCount;
}
