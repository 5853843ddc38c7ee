using UnityEngine;

/// <summary>
/// 战斗结算界面的数据
/// </summary>
public class BattleClearingData {

    /// <summary>
    /// 历史距离
    /// </summary>
    public int HistoryMaxScore;
    /// <summary>
    /// 得分
    /// </summary>
    public int Score;

    /// <summary>
    /// 本次距离
    /// </summary>
    public int Distance;

    /// <summary>
    /// 前空翻
    /// </summary>
    public int FrontRoll;

    /// <summary>
    /// 后空翻
    /// </summary>
    public int BackRoll;

    /// <summary>
    /// 空翻加速
    /// </summary>
    public int SpeedUpByRoll;

    /// <summary>
    /// 金币
    /// </summary>
    public int Gold;

    /// <summary>
    /// 当前排名
    /// </summary>
    public int Rank;
    /// <summary>
    /// 排名改变
    /// </summary>
    public int RankChange;
    /// <summary>
    /// 奖励的金币
    /// </summary>
    public int RewardGold;
}
