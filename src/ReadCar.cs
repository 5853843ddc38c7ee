/*
 * Loads the game's JSON config tables through LsTools.GetJsonByPath into int-keyed dictionaries
 * and serves lookups from them. ReadLocalFile must run once before any getter; each table has its
 * own private converter, which reads fixed field names and splits packed strings on ':' or ';'.
 * Most getters return null for an unknown id, but the boss, talk and upgrade-cost getters log and
 * then throw. Malformed numbers make int.Parse or float.Parse throw, and a repeated key makes
 * Dictionary.Add throw; either escapes ReadLocalFile and leaves the later tables empty.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;//json插件
using System;


public class ReadCar{

	//=====读取车辆=======
	public Dictionary<int,CarSeverData> CarDataDict=new Dictionary<int,CarSeverData>();
	
	//=====读取配件=======
	public Dictionary<int,Mountig> MountingDict=new Dictionary<int,Mountig>();

	//=====读取配件升级配置======]
	public Dictionary<int,MoutigUpCost> MountingCostDict=new Dictionary<int,MoutigUpCost>();

	//=====读取物品表======]
	public Dictionary<int,ItemData> ItemDict=new Dictionary<int,ItemData>();

	//=====读取地图表======]
	public Dictionary<int,MapData> MapDict=new Dictionary<int,MapData>();

	//=====读取名字表======]
	public Dictionary<int,ItemData> nameDict=new Dictionary<int,ItemData>();

	//=====读取新手引导表=====]
	public Dictionary<int,Talk> talkDict=new Dictionary<int,Talk>();

	//=====读取商城相关配置=====]
	public Dictionary<int,ShopData> shopDict=new Dictionary<int,ShopData>();

	//=====读取本地Boss配置=====]
	public Dictionary<int,List<MapBossData>> mapBossDict=new Dictionary<int,List<MapBossData>>();

	//=====读取本地天数配置=====]
	public Dictionary<int,DayReward> dayRewardDict=new Dictionary<int, DayReward>();

	public ReadCar()
	{

	}

	//============读取本地配置====================
	public void ReadLocalFile()
	{
		//加载车辆
		JsonData JCar=LsTools.GetJsonByPath("Data/Car");
		// Each top-level key is the car id; it is parsed once for the dictionary key and again to
		// store in carID.
		foreach (string key in JCar.Keys) {
			CarDataDict.Add(int.Parse(key),GetCarByJson(JCar[key],int.Parse(key)));
		}

		//加载配件
		JsonData JMounting=LsTools.GetJsonByPath("Data/Mounting");
		foreach (string Mkey in JMounting.Keys) {
			MountingDict.Add(int.Parse(Mkey),GetMounting(JMounting[Mkey]));
		}

		//加载配件升级配置
		JsonData JMountingCostup=LsTools.GetJsonByPath("Data/MountingLvUpCost");
		foreach (string MCkey in JMountingCostup.Keys) {
			MountingCostDict.Add(int.Parse(MCkey),GetMoutigCost(JMountingCostup[MCkey]));
		}

		//加载物品
		JsonData JItem=LsTools.GetJsonByPath("Data/Item");
		foreach (string Ikey in JItem.Keys) {
			ItemDict.Add(int.Parse(Ikey),GetItemByJson(int.Parse(Ikey),JItem[Ikey]));
		}

		//加载地图配置
		JsonData JMap=LsTools.GetJsonByPath("Data/Map");
		foreach (string Mkey in JMap.Keys) {
			MapDict.Add(int.Parse(Mkey),GetMapByJson(int.Parse(Mkey),JMap[Mkey]));
		}

		//加载名字配置
		JsonData JName=LsTools.GetJsonByPath("Data/Name");
		// Name rows keep frontName in name and backName in img; GetName draws ids from 1 to Count,
		// so keys need to run from 1 without gaps.
		foreach (string Nkey in JName.Keys) {
			nameDict.Add(int.Parse(Nkey),GetNameByJson(JName[Nkey]));
		}

		//加载指引配置
		JsonData JTalk=LsTools.GetJsonByPath("Data/NewPlayer");
		foreach (string Tkey in JTalk.Keys) {
			talkDict.Add(int.Parse(Tkey),GetTalkByJson(int.Parse(Tkey),JTalk[Tkey]));
		}

		//加载商城配置
		JsonData JShop=LsTools.GetJsonByPath("Data/Shop");
		foreach (string Skey in JShop.Keys) {
			int id=int.Parse(Skey);
			ShopData shop=GetShopByJson(JShop[Skey]);
			// Shops are keyed by the productId inside each row, not by the table key, so
			// GetShopByID expects a productId.
			shopDict.Add(shop.shopID,shop);
		}

		//加载BOSS配置
		JsonData JBossData=LsTools.GetJsonByPath("Data/Boss");
		// Boss rows are grouped by MapID: the first boss for a map creates its list and later ones
		// append to it, so one map can hold several bosses in the order the keys are enumerated.
		foreach (string Tkey in JBossData.Keys) {
		    MapBossData Tdata= GetBossByJson(JBossData[Tkey]);
			if(mapBossDict.ContainsKey(Tdata.MapID))
			{
				mapBossDict[Tdata.MapID].Add(Tdata);
			}
			else
			{
				List<MapBossData> tmplist=new List<MapBossData>();
				tmplist.Add(Tdata);
				mapBossDict.Add(Tdata.MapID,tmplist);
			}
		}

		// Day rewards are keyed by the table key, while GetDayRewardByDayCount matches on the
		// dayCont field instead.
		JsonData JDayRewardData = LsTools.GetJsonByPath ("Data/DayReward");
		foreach (string Tkey in JDayRewardData.Keys) {
			dayRewardDict.Add(int.Parse(Tkey),GetDayRewardByJson(JDayRewardData[Tkey]));
		}

	}

	//=====Json-每周登录赏金数据=====]
	private DayReward GetDayRewardByJson(JsonData jData)
	{
		// reward is packed as 'id:count'; for example '3:50' gives RewardId 3 and RewardCount 50.
		return new DayReward(){
			weekOfDay=int.Parse(jData ["dayCont"].ToString()),
			RewardId=int.Parse (jData ["reward"].ToString().Split(':') [0]),
			RewardCount=int.Parse (jData ["reward"].ToString().Split(':') [1])
		};
	}

	public DayReward GetDayRewardByDayCount(int count)
	{
		// Linear scan on weekOfDay rather than a dictionary lookup; returns the first match found,
		// or null when no row has that day count.
		foreach (DayReward Mdata in dayRewardDict.Values) {
			if(count==Mdata.weekOfDay)
				return Mdata;
		}
		return null;
	}
    

	//=====Json-商城数据=====]
	private ShopData GetShopByJson(JsonData jdata)
	{
		ShopData shop=new ShopData();
		shop.name=jdata["productName"].ToString();
		shop.shopID=int.Parse(jdata["productId"].ToString());
		shop.shopType=int.Parse(jdata["shopType"].ToString());
		shop.englishName=jdata["englishName"].ToString();
		// cost is 'id:count'; items is a ';'-separated list of such pairs, so '1:10;2:5' gives
		// ShopItem entries (1, 10) and (2, 5). An empty items string gives one empty part, and
		// int.Parse throws on it.
		shop.costID=int.Parse(jdata["cost"].ToString().Split(':')[0]);
		shop.costCount=int.Parse(jdata["cost"].ToString().Split(':')[1]);
		shop.recommend=int.Parse(jdata["recommend"].ToString());
		shop.ShopItem=new  List<MoutigUpCostValue>();
		string[] items=jdata["items"].ToString().Split(';');
		for (int i = 0; i < items.Length; i++) {
			MoutigUpCostValue data=new MoutigUpCostValue();
			data.costID=int.Parse(items[i].Split(':')[0]);
			data.costCount=int.Parse(items[i].Split(':')[1]);
			shop.ShopItem.Add(data);
		}
		shop.img=jdata["msg"].ToString();
		shop.showmsg=jdata["showMsg"].ToString();
		shop.payCode=jdata["pay"].ToString();
		shop.ltPayCode=jdata["ltPayCode"].ToString();
		shop.dxPayCode=jdata["dxPayCode"].ToString();
		shop.mgPayCode=jdata["mgPayCode"].ToString();
		shop.ydPayCode=jdata["ydPayCode"].ToString();
		return shop;
	}

	public ShopData GetShopByID(int id)
	{
		if(shopDict.ContainsKey(id))
		{
			return shopDict[id];
		}
		return null;
	}

	//=====地图Boss数据=====]
	public List<MapBossData> GetMapBossDataByID(int ID)
	{
		// An unknown map id is logged, and the indexer below then throws KeyNotFoundException.
		if(mapBossDict.ContainsKey(ID))
		{
			return mapBossDict[ID];
		}
		Debug.LogError("Not Find MapBossData  ID === "+ID);
		return mapBossDict[ID];
	}


	private MapBossData GetBossByJson(JsonData data)
	{
		return new MapBossData()
		{
			BossID=int.Parse(data["BossID"].ToString()),
			MapID=int.Parse(data["MapID"].ToString()),
			Name=data["name"].ToString(),
			Path=data["sideImg"].ToString(),
			Point=int.Parse(data["point"].ToString())
		};
	}

	//=====获取新手指引=====
	public Talk GetTalkByID(int id)
	{
		if(talkDict.ContainsKey(id))
		{
			return talkDict[id];
		}
		// An unknown talk id is logged, and the indexer below then throws KeyNotFoundException.
		Debug.LogError("Not Find Talk ID == "+id);
		return talkDict[id];
	}
	//新手指引数据
	private Talk GetTalkByJson(int id,JsonData data)
	{
		// ArrowsXY and FrameXY are 'x;y' integer pairs, so '120;-40' becomes Vector2(120, -40).
		return new Talk(){
			talkID=(id),
			UIimg=data["UIImg"].ToString(),
			isButton=int.Parse(data["ButtonType"].ToString()),
			direction=data["ArrowsToward"].ToString(),
			arrows=new Vector2(int.Parse(data["ArrowsXY"].ToString().Split(';')[0]),int.Parse(data["ArrowsXY"].ToString().Split(';')[1])),
			frame=new Vector2(int.Parse(data["FrameXY"].ToString().Split(';')[0]),int.Parse(data["FrameXY"].ToString().Split(';')[1])),
			npcToward=data["NPCToward"].ToString(),
			npcAni=data["NPCAnimation"].ToString(),
			info=data["String"].ToString()
		};
	}

	//=====获取名词联想=====
	//名词联想数据
	private ItemData GetNameByJson(JsonData data)
	{
		return new ItemData(){
			name=data["frontName"].ToString(),
			img=data["backName"].ToString(),
		};
	}
	public ItemData GetNameByID(int id)
	{
		if(nameDict.ContainsKey(id))
		{
			return nameDict[id];
		}
		return null;
	}

	//------随机前两个名词
	public string GetName()
	{
		// Random.Range with ints excludes the upper bound, so ids drawn are 1 to Count; a missing
		// id makes .name throw on null.
		string name1 = GetNameByID (UnityEngine.Random.Range (1, nameDict.Count + 1)).name;
		// name2 comes from an independent draw and uses backName, which GetNameByJson stores in
		// img; both draws may land on the same row.
		string name2 = GetNameByID (UnityEngine.Random.Range (1, nameDict.Count + 1)).img;
		string name3=string.Format("{0:D4}",UnityEngine.Random.Range(1,9999));
		string name = name1 + name2 + name3;
		return name.Substring (0,name.Length - 4);
	}

    
	//=====获取地图数据=====
	public MapData GetMapDataById(int id){
		// Returns null for an unknown id; GameFinal and BossHpUIControl read fields from the
		// result without a check.
		if (MapDict.ContainsKey (id)) {
			return MapDict[id];
		}
		return null;
	}
	//地图数据
	private MapData GetMapByJson(int id, JsonData data){
		// bossDistance is parsed as a float; addScore and addDollar go through GetInt, so an empty
		// value becomes -1 instead of throwing.
		return new MapData () {
			id = id,
			name = data ["name"].ToString (),
			type = int.Parse (data ["type"].ToString ()),
			unlock = int.Parse (data ["unlock"].ToString ()),
			winCondition = data ["winCondition"].ToString (),
			hint = data ["hint"].ToString (),
			bossName = data["bossName"].ToString(),
			backImg = data ["backImg"].ToString (),
			roadImg = data ["roadImg"].ToString (),
			smallImg = data ["smallImg"].ToString (),
			weatherImg = data["weatherImg"].ToString(),
			backgroundroll = data["backgroundroll"].ToString(),
			bossDistance = float.Parse (data ["bossDistance"].ToString ()),
			bossPrefabPath = data ["bossImg"].ToString (),
			addScore=GetInt(data ["addScore"].ToString ()),
			AddDollar=GetInt(data ["addDollar"].ToString ()),
		};
	}
	private int GetInt(string str)
	{
		// Null or empty text maps to -1; anything else must be a valid integer.
		if(string.IsNullOrEmpty(str))
			return -1;
		return int.Parse(str);
	}

	//=====获取物品数据=====
	public ItemData GetItemById(int id){
		if(ItemDict.ContainsKey(id)){
			return ItemDict[id];
		}
		return null;
	}
	//物品数据
	private ItemData GetItemByJson(int id,JsonData data){
		return new ItemData(){
			ItemId=id,
			name=data["name"].ToString(),
			img=data["img"].ToString(),
			type=int.Parse(data["type"].ToString())
		};
	}


	//=====获取配件升级开销=====
	public MoutigUpCost GetMoutigCostByID(int id)
	{
		if(MountingCostDict.ContainsKey(id))
		{
			return MountingCostDict[id];
		}
		// An unknown id is logged, and the indexer below then throws KeyNotFoundException.
		Debug.LogError("Not Find CoseByID == "+id);
		return MountingCostDict[id];
	}

	//=====配件升级开销Json转换=====
	private MoutigUpCost GetMoutigCost(JsonData data)
	{
		MoutigUpCost mountingCost;
		mountingCost=new MoutigUpCost();
		mountingCost.name=data["name"].ToString();
		mountingCost.CostValue=new List<MoutigUpCostValue>();
		// Each row must have LV0 to LV5 and attrbute0 to attrbute5; CostValue index i is level i.
		for (int i = 0; i < 6; i++) {
			MoutigUpCostValue costValue =new MoutigUpCostValue();
			// Each LV entry is 'id:count' and each attrbute entry is 'name:value' with a float
			// value; for example, attrbute2 'atk:1.5' gives attName atk and attValue 1.5 at index
			// 2.
			string costStr=(data["LV"+i].ToString());
			costValue.costID=int.Parse(costStr.Split(':')[0]);
			costValue.costCount=int.Parse(costStr.Split(':')[1]);
			string attrStr=(data["attrbute"+i].ToString());
			costValue.attName=attrStr.Split(':')[0];
			costValue.attValue=float.Parse(attrStr.Split(':')[1]);
			mountingCost.CostValue.Add(costValue);
		}
		return mountingCost;
	}
	
	//=====获取车辆=====
	public CarSeverData GetCarSeverDataByID(int id){
		// Returns null for an unknown id; GameFinal reads imgName from the result without a check.
		if (CarDataDict.ContainsKey(id)) {
			return CarDataDict[id];
		}
		return null;
	}
	
	//=====获取配件表=====
	public Mountig GetMountingById(int Id){
		if(MountingDict.ContainsKey(Id)){
			return MountingDict[Id];
		}
		return null;
	}
	
	//=====配件数据Json转换=====
	private Mountig GetMounting(JsonData json){
		// Some JSON names differ from the members they fill: buytext, buytype, onceCount and
		// battleImg feed buyText, buyType, OnceCount and prefabPath.
		return new Mountig(){
			name=json["name"].ToString(),
			type=int.Parse(json["type"].ToString()),
			isShow=int.Parse(json["isShow"].ToString()),
			CDTime=float.Parse(json["CDTime"].ToString()),
			ammunition=int.Parse(json["ammunition"].ToString()),
			buyText=json["buytext"].ToString(),
			star=int.Parse(json["star"].ToString()),
			buy=int.Parse(json["buy"].ToString()),
			buyType=int.Parse(json["buytype"].ToString()),
			attackFrequency=float.Parse(json["attackFrequency"].ToString()),
			img=json["img"].ToString(),
			describe=json["describe"].ToString(),
			OnceCount=int.Parse(json["onceCount"].ToString()),
			prefabPath=json["battleImg"].ToString(),
		};
	}
	
	//=====Json转换成类=====
	private CarSeverData GetCarByJson(JsonData json,int carid){
		CarSeverData data=new CarSeverData();
		data.carID=carid;
		data.name=json["name"].ToString();
		data.type=json["type"].ToString();
		data.driveType=json["driveType"].ToString();
		data.buyText=json["buytext"].ToString();
		data.buy=int.Parse(json["buy"].ToString());
		data.buyType=int.Parse(json["buytype"].ToString());
		data.mainImg=json["mainImg"].ToString();
		data.sideImg=json["sideImg"].ToString();
		data.imgName=json["bodyImg"].ToString();
		
		data.initMounting=new List<int>();
		// initMounting is a ':'-separated id list, so '101:102' gives [101, 102].
		string[] mountingIds=json["initMounting"].ToString().Split(':');
		for (int i = 0; i <mountingIds.Length; i++) {
			data.initMounting.Add(int.Parse(mountingIds[i]));
		}
		
		
		// DaodanXY holds two points separated by an apostrophe, each written 'x:y'; "1.5:2'3:-1"
		// gives tataPosition1 (1.5, 2, 0) and tataPosition2 (3, -1, 0). A value without the
		// apostrophe makes index 1 throw.
		string[] TataPosition1=json["DaodanXY"].ToString().Split('\'');
		string[] TataPosition2=TataPosition1[0].Split(':');
		string[] TataPosition3=TataPosition1[1].Split(':');
		
		data.tataPosition1=new Vector3(float.Parse(TataPosition2[0]),float.Parse(TataPosition2[1]),0);
		data.tataPosition2=new Vector3(float.Parse(TataPosition3[0]),float.Parse(TataPosition3[1]),0);
		
		// ZhadanXY uses the same two-point format as DaodanXY.
		string[] BombPosition1=json["ZhadanXY"].ToString().Split('\'');
		string[] BombPosition2=BombPosition1[0].Split(':');
		string[] BombPosition3=BombPosition1[1].Split(':');
		
		data.bombPosition1=new Vector3(float.Parse(BombPosition2[0]),float.Parse(BombPosition2[1]),0);
		data.bombPosition2=new Vector3(float.Parse(BombPosition3[0]),float.Parse(BombPosition3[1]),0);
		
		string[] MissilePosition1=json["ZhadanXY"].ToString().Split('\'');
		string[] MissilePosition2=MissilePosition1[0].Split(':');
		string[] MissilePosition3=MissilePosition1[1].Split(':');
		
		data.missilePosition1=new Vector3(float.Parse(MissilePosition2[0]),float.Parse(MissilePosition2[1]),0);
		data.missilePosition2=new Vector3(float.Parse(MissilePosition3[0]),float.Parse(MissilePosition3[1]),0);
		return data;
	}



}

//=====车辆基本数据=====
public class CarSeverData{
	//carid
	public int carID;
	//车辆名字
	public string  name;
	
	//类型
	public string type;
	
	//运动类型
	public string driveType;
	
	//无用
	public int buyType;
	
	//无用
	public string buyText;
	
	//无用
	public int buy;
	
	//侧视图
	public string mainImg;
	
	//带星级的人物贴图
	public string sideImg;
	
	//Resouses路径
	public string imgName;
	
	//初始配件位置
	public List<int> initMounting;
	
	//导弹发射孔
	public Vector3 tataPosition1;
	/// <summary>
	/// Second launch point, taken from the part of DaodanXY after the apostrophe.
	/// </summary>
	public Vector3 tataPosition2;
	
	//炸弹发射孔
	public Vector3 bombPosition1;
	/// <summary>
	/// Second bomb point, taken from the part of ZhadanXY after the apostrophe.
	/// </summary>
	public Vector3 bombPosition2;
	
	//追踪弹发射孔
	public Vector3 missilePosition1;
	public Vector3 missilePosition2;
}	

//=====配件基本数据=====
public class Mountig{
	//配件名字
	public string name;
	
	//配件类型
	public int type;
	
	//是否展示
	public int isShow;
	//重量
	public string weigh;
	public string AttName;
	public int AttValue;
	
	//购买方式
	public int buyType;
	
	//购买的价格或方式
	public int buy;
	
	//购买的标签名字
	public string buyText;
	
	//描述
	public string describe;
	
	//攻击频率
	public float attackFrequency;
	
	//CD时间
	public float CDTime;
	
	//弹药数量
	public int ammunition;
	
	//配件品质
	public int star;

	//图片路径
	public string img;

	//每次攻击个数
	public int OnceCount;
    
	//子弹类型
	public string prefabPath;
}
