/*
 * Fills the player's profile from one JSON object, parsing each value through its string form.
 * Fields marked NonSerialized are kept out of Unity serialization, and vipLv and energy are not
 * read here. After parsing, a guidance value of 18 or more is replaced by -1, both in memory and
 * through DataManager.SaveUser.
 */
using UnityEngine;
using LitJson;
public class PlayerData : Data
{
    [System.NonSerialized]
	public string UUID;
    [System.NonSerialized]
	public string Name;
    [System.NonSerialized]
	public int vipLv;
	[System.NonSerialized]
    public int lv;
    [System.NonSerialized]
    public int money;
    [System.NonSerialized]
    public int gold;
    [System.NonSerialized]
    public int energy;

    /// <summary>
    /// Unlike the NonSerialized fields above, these stay visible to Unity serialization.
    /// </summary>
    public int guidance;
    public int DailyIsReward;
    public int month;
    public int dayOfMonth;
    public int dayCount;
    public int monthIsReward;
    public int monthRewardCount;
    public int monthIsBuy;
    public int dailyRewardCount;
    public string versions;

    public int isBuyChenshen;
    public int isYimao;

    public float musicValue;
    
    #region 教学关卡
    public int isGuideCheShen;    //是否完成引导车神关卡
    public int isGuideYueKa;      //是否完成引导月卡关卡
    #endregion
    public int EasyOkIndex;
    /// <summary>
    /// Both default to -1, but SetJsonData overwrites them from the JSON.
    /// </summary>
    public int HardOkIndex = -1;
    public int SuperHardOkIndex = -1;
    public int CarPart;             //玩家车辆的部件零件数量
    public int WeaPart;              //玩家武器的部件零件数量
    public string GifKey;            //领取提交gif的key
    
    //---比赛模式
    public int MaxEndlessScore; //无尽模式历史得分
    //----新手引导
    public int IsGuideOver;
    //---比赛缓冲
    public int RankCacheDay;
    public string RankData;

    public int FreeRafNum;

    /// <summary>
    /// Kept as raw text; nothing here parses it as a date.
    /// </summary>
    public string SeverDateTime;
    public int DayUseMoney;

    public int IsHaveDayRewardChance;
    public int IsHaveReward;
    public override void SetJsonData( JsonData jData )
    {
       UUID = jData["uuid"].ToString();
       Name = jData["name"].ToString();
       // Each numeric key must hold text that int.Parse accepts; a rejected value throws partway
       // through and leaves the fields parsed before it already set.
       money = int.Parse(jData["money"].ToString());
       gold = int.Parse(jData["gold"].ToString());
       lv = int.Parse(jData["lv"].ToString());
       guidance = int.Parse(jData["guidance"].ToString());
       DailyIsReward = int.Parse(jData["DailyIsReward"].ToString());
       month = int.Parse(jData["month"].ToString());    //记录日历
       dayOfMonth = int.Parse(jData["dayOfMonth"].ToString());
       dayCount = int.Parse(jData["dayCount"].ToString());
       monthIsReward = int.Parse(jData["monthIsReward"].ToString());  //月卡领取状态
       monthRewardCount = int.Parse(jData["monthRewardCount"].ToString()); //剩余领取次数
       // The key spelling differs from the field: "monthisBuy" feeds monthIsBuy.
       monthIsBuy = int.Parse(jData["monthisBuy"].ToString());    //是否购买月卡
       dailyRewardCount = int.Parse(jData["dailyRewardCount"].ToString()); //记录领取次数
       versions = jData["versions"].ToString();
       musicValue = float.Parse(jData["musicValue"].ToString());
       // The keys "isBuyCheshen" and "isBuyYimao" feed isBuyChenshen and isYimao.
       isBuyChenshen = int.Parse(jData["isBuyCheshen"].ToString());
       isYimao = int.Parse(jData["isBuyYimao"].ToString());
        isGuideCheShen = int.Parse(jData["isGuideCheShen"].ToString());
        isGuideYueKa = int.Parse(jData["isGuideYueKa"].ToString());

        EasyOkIndex = int.Parse(jData["EasyOkIndex"].ToString());
        HardOkIndex = int.Parse(jData["HardOkIndex"].ToString());
        SuperHardOkIndex = int.Parse(jData["SuperHardOkIndex"].ToString());

        CarPart = int.Parse(jData["CarPart"].ToString());
        WeaPart = int.Parse(jData["WeaPart"].ToString());

		GifKey = jData["GifKey"].ToString();

        MaxEndlessScore = int.Parse(jData["MaxEndlessScore"].ToString());

        IsGuideOver = int.Parse(jData["IsGuideOver"].ToString());

        RankCacheDay = int.Parse(jData["RankCacheDay"].ToString());

        RankData = jData["RankData"].ToString();
       FreeRafNum = int.Parse(jData["FreeRafNum"].ToString());
       SeverDateTime = jData["SeverDateTime"].ToString();
       DayUseMoney = int.Parse(jData["DayUseMoney"].ToString());
       IsHaveDayRewardChance = int.Parse(jData["IsHaveDayRewardChance"].ToString());
       IsHaveReward = int.Parse(jData["IsHaveReward"].ToString());
        // Any guidance of 18 or more counts as done: for example, 20 becomes -1 here and -1 is
        // saved under "guidance", so the next load reads -1 and skips this branch.
        if (guidance >= 18)
        {
            guidance=-1;
            CInstance<DataManager>.GetInstance().SaveUser("guidance", -1);
        }
    }


}
