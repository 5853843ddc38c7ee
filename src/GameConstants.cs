using System.Collections.Generic;
using UnityEngine;

public enum GameState
{
	/// <summary>
	/// Codes count up from 1000. Members without an explicit value take the previous value plus
	/// one, so EGameStateStart is 1001 and EGameStateTop is 1005.
	/// </summary>
	EGameStateNull = 1000,//空
	EGameStateStart,//开始
	EGameStateBattle,//战斗
	EGameStateLogin,
	EGameStateMenu,
	EGameStateTop,//前界面
	/// <summary>
	/// 1006 is the value this member would get anyway. Every later member keeps counting from it,
	/// e.g. EGameStateCarStrengthen is 1007, so inserting or removing a member here shifts all
	/// codes below.
	/// </summary>
	EGameLoadingMenu = 1006,//战斗结算
	EGameStateCarStrengthen,//坦克强化
	EGameStateCarAttrbute,//坦克属性
	EGameName,//姓名
	EGameMail,//邮件
	EGameShop,//商店
	EGameTalk,//对话
	EGameDaily,//每日
	EGameSystemSet,//系统设置
	EGameAbout,//关于
	EGameStateHero,//英雄
	EGameStateFriend,//好友
	EGameStateRank,//排行
	EGameStateHeroGroup,//英雄分组
	EGameStateLevel,//关卡
	EGameStateotherMode,//其他模式
	AgainLevel,//再来一次关卡
	EGameStateSeleteItemUp,//提升界面
	EGameStateItemReplace,//转换界面
	EGameStateItemConfig,//装备
	EGameStateItemStrengthen,//坦克装备强化
	EGameStateItemAdvance,//坦克装备进阶
	EGameStateHeroSelection,//英雄选择
	EGameStateHeroStrengthen,//英雄强化
	EGameStateHeroAdvance,//英雄突破
	EGameStateShowEquip,//装备展示界面
	EGameStateShowPet,//宠物展示界面
	EGameStateFightMainUI,//战斗界面
	EGameStateFightVictoty,//结算界面
	EGameStateFightDefeat,//失败界面
	EGameStateFightDeath,//死亡界面
	EGameStateFightPause,//暂停界面
	EGameStateFightCountDown,	//倒计时
	EGameStateFightWarning,		//进入敌国领土警告界面
	EGameStateFightWinText,		//战斗胜利界面
	EGameStateDialogue,			//对话界面
	EGameStateByProduct,		//资源物品
	EGameStateBattleDialog,
	EGameStateDiaglg,			//对单个话框
	EGameStateDiaglg2,			//对话框2
	EGameStateDiaglg3,			//对话框3
	EGameStateDialogNet,			//无网络对话
	EGameStateDialogMainCity,
	EGameStateDiaglgSecretUrl,			//隐私条例
	EGameStateBattleClearing,			//虚无界面,战斗伪结算,用于x秒后六个界面
	EGameStateFinal,			//战斗结算界面,用于战斗结算界面
	EGameStateExitFight,			//退出战斗
	EGameStateExitToChooseLevel,	//退出到选择关卡
	EGameExitDialog,		/// exit game dialog
}

public enum GiftBagID{
	Support = 300006,
	AddBullets = 300007,
	Resurgence = 300008,
}

public enum NetCommand
{
	/// <summary>
	/// Every code is explicit, so member order does not change values. Groups follow the hundreds
	/// digit, but some codes such as 113 and 402 sit outside the range of the group they are listed
	/// in.
	/// </summary>
	ETestAddItem = 99, //测试发送背包中所有的道具
	//登陆
	ELoginUser = 102,//登陆
	EPlayerName = 104, //设置玩家名字
	EResetData = 199,//重置数据库 调试用的
	//坦克操作
	ERolelist = 201,
	EHeroFormation = 202,//编队
	ECarUnlock = 203,//解锁坦克
	EHeroesRiseOrder = 204, //坦克快速升级功能接口
	EChoiceFormation = 205,   //选择编队
	ERoleRisingStar = 206,  //坦克升星
	ERoleLevelUp = 207, //普通升级 
	EPartChangeColor = 208, //更换部件颜色 
	EPartUnlock = 210, //解锁部件
	EPartChange = 211, //更换部件
	EarmUnLock = 213,	 //解锁武器
	EarmChange = 214,	 //更换武器
	EarmLevel = 215,	 //武器强化
	EGameTimeandEnergy = 113, //发送体力和钻石的
	//装备操作
	EBackpackListInfo = 301, //背包初始化
	EEquipItems =302,  //装备更换
	EUpgradeEquipment = 303, //装备强化
	EdvancedEquipment = 304, //装备进阶
	ESaleItems = 305, //回收装备
	EBuyEquipBackpackGrid=306,  //购买装备背包
	EBuyItemsBackpackGrid = 307, //购买道具背包
	EfragmentConvert = 312, //碎片转换功能
	EItemReplace = 313, //物品转换
	//关卡
	ELevelsList = 501, //开启关卡列表
	ELevelLock = 507, //开启下一关
	ELevelRank = 508, //排行榜
	ELevelDetal = 402, 	//关卡详情
	EEnterLevel = 502, //进入关卡
	EGuidance = 510,	//新手引导记录
	ECompleteLevel =503, //通关关卡
	//道具操作
	EPropsPurchase = 405, //购买道具
	EPushPlayerUpgrade = 406, //推送玩家等级信息
	EBuyLevelEnterNum = 407, //关卡增加进入次数
	EUseProp=  408,//使用道具
	//钻石商店			
	EProductListInStore = 1101,	//请求商店商品列表
	EBuyItemInStore = 1102,		//请求购买商品
	EBuyTiLiInfo = 1103,
	EBuyTiLiInStore = 1104,
	//矿工商店
	EProductListInSS = 1201,	//请求商店商品列表
	EBuyItemInSS = 1202,		//请求购买商品
	EFlushProductListInSS = 1203,	//请求刷新商店
	BuySSBackpackGrid = 1204,//购买商店格子
}
public enum LevelState{
	/// <summary>
	/// No explicit values: easy is 0, hard 1, superHard 2, so reordering changes the stored
	/// numbers.
	/// </summary>
	easy,
	hard,
	superHard,
}
//用于购买
public struct SDKPayStruct
{
	/// <summary>
	/// A default instance leaves both callbacks null.
	/// </summary>
	public VoidDelegate successCallback;
	public VoidDelegate failedCallback;
}
///英雄
public struct MoutigUpCost 
{
	public string name;

	/// <summary>
	/// A default struct has this list null, and copies of the struct share the same list.
	/// </summary>
	public List<MoutigUpCostValue> CostValue;
}

public struct MoutigUpCostValue 
{
	public int costID;
	public int costCount;
	/// <summary>
	/// cost的属性作用的 类型 
	/// </summary>
	public string attName;
	/// <summary>
	/// cost的属性作用的 大小 乘以百分之一百
	/// </summary>
	public float attValue;
}
public struct LevelRank{
	public int index;
	public string icon;
	public string name;
	public int rank;
	public int highScore;
}

public struct MapBossData{
	public int MapID;
	public int BossID;
	public string Name;
	public string Path;
	public int Point;
}
public struct Talk{
	public int talkID;
	public string UIimg;
	public int isButton;
	public string direction;
	public Vector2 arrows;
	public Vector2 frame;
	public string npcToward;
	public string npcAni;
	public string info;
}
