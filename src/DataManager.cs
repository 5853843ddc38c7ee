/*
 * Keeps the player's save data for the racing game: user fields, owned cars, weapons and level
 * progress. Each is held both as a LitJson document mirrored to a local file and as an in-memory
 * list. Start loads the car table, then either restores the four JSON files or rebuilds them from
 * bundled defaults when they are missing or of another version. On login, ReceiveData turns those
 * documents into playerData, carDataList, weaponList and mapList, and mapList positions match the
 * levelDict array. Later calls such as AddCarDataByCarID, SaveLevelScore and AddLevel change both
 * the JSON and the lists, then write the matching file.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
/// <summary>
/// Reached from other code through CInstance&lt;DataManager&gt;.GetInstance(), as AddCarDataByCarID
/// does for its own carData.
/// </summary>
public class DataManager : CInstance<DataManager> {
    public ReadCar read=new ReadCar();
    public int channel;
    public bool ShowPayDialog;
    bool _showGameDaily=true;
    /// <summary>
    /// Starts as true; this class only stores the value and never reads it.
    /// </summary>
    public bool canShowGameDaily { set { _showGameDaily = value; } get { return _showGameDaily; } }

    public PlayerData playerData;                   //玩家信息
    public List<CarData> carDataList = new List<CarData>();                   //赛车信息
    public List<MapData> mapList = new List<MapData>();                         //关卡通关情况
    public List<MoutingBase> weaponList = new List<MoutingBase>();
    public CarData SeleteCar;                       //选中赛车
    public int SceneID;                             //当前路线ID
    public GameMode mode;                           //游戏模式
    public JsonData userData;
    public JsonData weaponData;                     //武器数据
    public JsonData carData;                        //赛车数据
    public JsonData partData;                       //配件数据
    public JsonData levelData;                      //游戏通关数据
    /// <summary>
    /// Picks which branch of OpenLock runs after a level is cleared.
    /// </summary>
    public LevelState OnState;
    private bool isUpdateLevel=true;
    public Dictionary<int, LevelRank> levelRankList = new Dictionary<int, LevelRank>();//各个路线的排名情况
    /// <summary>
    /// Advances the unlock counter of the current difficulty when the cleared scene is the next one
    /// in line. Easy scene IDs start at 201, hard at 301 and super hard at 401. Example: with
    /// EasyOkIndex 0 and SceneID 201, EasyOkIndex becomes 1, and then HardOkIndex goes from -1 to
    /// 0. Replaying an earlier scene leaves the counters unchanged, but they are still written to
    /// userData.json.
    /// </summary>
    public void OpenLock() {
        if(OnState == LevelState.easy) {
            print(playerData.EasyOkIndex);
            print(SceneID);
            if (SceneID == playerData.EasyOkIndex + 201) {
                playerData.EasyOkIndex++;
            }
            // The first easy clear (EasyOkIndex reaching 1) also raises HardOkIndex once, from -1,
            // opening the first hard level.
            if (playerData.EasyOkIndex == 1 && playerData.HardOkIndex == -1) {
                playerData.HardOkIndex += 1;
            }
            SaveUser("EasyOkIndex", playerData.EasyOkIndex);
            SaveUser("HardOkIndex", playerData.HardOkIndex);
        }
        if(OnState == LevelState.hard) {
            print(playerData.EasyOkIndex);
            print(playerData.HardOkIndex);
            print(SceneID);
            // A hard clear only counts while hard progress is behind easy progress. For example,
            // with EasyOkIndex 1, HardOkIndex 0 and SceneID 301, HardOkIndex becomes 1.
            if (playerData.EasyOkIndex > playerData.HardOkIndex && SceneID == playerData.HardOkIndex + 301) {
                playerData.HardOkIndex += 1;
            }
            // The first hard clear (HardOkIndex reaching 1) opens the first super hard level once.
            if (playerData.HardOkIndex == 1 && playerData.SuperHardOkIndex == -1) {
                playerData.SuperHardOkIndex += 1;
            }
            SaveUser("HardOkIndex", playerData.HardOkIndex);
            SaveUser("SuperHardOkIndex", playerData.SuperHardOkIndex);
        }
        if(OnState == LevelState.superHard) {
            print(playerData.HardOkIndex);
            print(playerData.SuperHardOkIndex);
            print(SceneID);
            // Super hard progress cannot pass hard progress, and the next expected scene is 401
            // plus SuperHardOkIndex.
            if (playerData.HardOkIndex > playerData.SuperHardOkIndex && SceneID == playerData.SuperHardOkIndex +401) {
                playerData.SuperHardOkIndex += 1;
            }
            SaveUser("SuperHardOkIndex", playerData.SuperHardOkIndex);
        }
    }
    // Use this for initialization
    void Start() {
        // Order matters: the car table must be read before saving, because saveLocalFile may reset
        // the data, and userData is read again from disk after that.
        read.ReadLocalFile();
        saveLocalFile();
        userData = fileToJson("userData.json");
        LocalData.ReadLocalData();
    }
    private string[] dirtyNames;
    /// <summary>
    /// Returns false when name contains any cell of the Dirty table except the first cell of each
    /// row, and true otherwise. The match is a substring search, so a listed word inside a longer
    /// name also fails. The printed row and column counts locate the matching entry.
    /// </summary>
    public bool CheckDirtyName(string name) {
        var dirtyTable = LocalData.GetTable("Dirty");
        int count = 0;
        int rowIndex = 0;
        foreach (var row in dirtyTable) {
        rowIndex++;
            count = 0;

            foreach (var col in row.Value) {
                count++;
                // The first cell of every row is left out of the check.
                if (count == 1) {
                    continue;
                }
                if(name.IndexOf(col.Value) >= 0) {
                    print(rowIndex);
                    print(count);
                    print(col .Value);
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Decides whether the local save files can be kept. An empty or missing userData.json, or a
    /// versions value that differs from the bundled Data/userData, rebuilds all four files from
    /// defaults, which discards stored progress. Only when the versions agree are the car, weapon
    /// and level files loaded from disk.
    /// </summary>
    public void saveLocalFile() {
        if (string.IsNullOrEmpty(LsTools.ReadFile("userData.json"))) {
            ResetData();
        } else {
            userData = fileToJson("userData.json");
            if (userData.GetString("versions") != LsTools.GetJsonByPath("Data/userData")["versions"].ToString()) {
                ResetData();
                return;
            } else {
                weaponData = fileToJson("weaponDict.json");
                carData = fileToJson("carDict.json");
                levelData = fileToJson("level.json");             
            }
        }
    }
    /// <summary>
    /// Loads the bundled defaults through LsTools.GetJsonByPath and overwrites the four local files
    /// with them, so memory and disk agree afterwards.
    /// </summary>
    void ResetData() {
        userData = LsTools.GetJsonByPath("Data/userData");
        carData = LsTools.GetJsonByPath("Data/carDict");
        weaponData = LsTools.GetJsonByPath("Data/weaponDict");
        levelData = LsTools.GetJsonByPath("Data/level");
        LsTools.WriteFile("userData.json", userData.ToJson());
        LsTools.WriteFile("carDict.json", carData.ToJson());
        LsTools.WriteFile("weaponDict.json", weaponData.ToJson());
        LsTools.WriteFile("level.json", levelData.ToJson());
    }
    /// <summary>
    /// Parses a local file into a LitJson tree. An empty or missing file is logged and yields null.
    /// </summary>
    public JsonData fileToJson(string fileName) {
        if (!string.IsNullOrEmpty(LsTools.ReadFile(fileName))) {
            JsonReader jr = new JsonReader(LsTools.ReadFile(fileName));
            return JsonMapper.ToObject(jr);
        } else {
            Debug.Log("Not Find fileName == " + fileName);
        }
        return null;
    }
    /// <summary>
    /// 状态值为1时，为出战状态，该值在 CarDict表内获取 key = “state”
    /// </summary>
    /// <returns></returns>
    public CarData GetCarByState() {
        // The first car with state 1 is returned, or null when no car has that state.
        for (int i = 0;i<carDataList.Count; i++) {
            if(carDataList[i].state == 1) {
                return carDataList[i];
            }
        }
        return null;
    }
    /// <summary>
    /// 通过CarID获取 赛车配置信息
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public CarData GetCarByID(int id) {
        for (int i = 0; i < carDataList.Count; i++) {
            if (carDataList[i].CarId == id) {
                return carDataList[i];
            }
        }
        return null;
    }
    /// <summary>
    /// 通过ID 添加 新的车辆并保存 赛车配置表
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public CarData AddCarDataByCarID(int id) {
        // An ID that is already owned returns the existing car, and nothing is written.
        if(GetCarByID(id)!= null) {
            return GetCarByID(id);
        }
        CarSeverData data = read.GetCarSeverDataByID(id);
        // Serializing and reparsing the first carDict entry gives an independent copy to use as a
        // template, so editing it leaves the first car alone. carDict must therefore hold at least
        // one entry.
        JsonReader jr = new JsonReader(CInstance<DataManager>.GetInstance().carData["carDict"][0].ToJson());
        JsonData json = JsonMapper.ToObject(jr);
        // The index is 1-based: with three cars the new one gets 4, which matches SaveCarData
        // subtracting one.
        json["index"] = carDataList.Count + 1;
        json["state"] = 0;
        json["job"] = id;
        // initMounting is read by position: 0 engine, 1 frame, 2 nitrogen, 3 hang, 4 tire and 5
        // weapon, and each part starts at level 0.
        json["engine"]["id"] = data.initMounting[0];
        json["engine"]["lv"] = 0;
        json["frame"]["id"] = data.initMounting[1];
        json["frame"]["lv"] = 0;
        json["nitrogen"]["id"] = data.initMounting[2];
        json["nitrogen"]["lv"] = 0;
        json["hang"]["id"] = data.initMounting[3];
        json["hang"]["lv"] = 0;
        json["tire"]["id"] = data.initMounting[4];
        json["tire"]["lv"] = 0;
        json["weapon"]["id"] = data.initMounting[5];
        json["weapon"]["lv"] = 0;
        carData["carDict"].Add(json);
        SaveCarDict();
        CarData car = new CarData();
        car.SetJsonData(json);
        carDataList.Add(car);
        // Unlocks type 6 maps tied to this car and saves the level file.
        foreach (var item in read.MapDict.Values) {
            if(item.type == 6 && item.unlock == id) {
                int index = levelDataIndex(item.id);
                // A map that is not found is skipped; later matching maps are still unlocked.
                if(index == -1) {
                    continue;
                }
                // levelDataIndex returns a mapList position, which is used here for levelDict too.
                // This works because ReceiveData builds mapList from levelDict in the same order
                // and UpdateLevel appends to both.
                levelData["levelDict"][index]["state"] = 1;
                mapList[index].state = 1;
            }
        }
        SaveLevelDict();
        return car;
    }
    /// <summary>
    /// 通过武器ID 添加新的 武器
    /// </summary>
    /// <param name="weaponID"></param>
    /// <returns></returns>
    public MoutingBase AddWeaponByWeaponID(int weaponID) {
        // Unlike AddCarDataByCarID, an already owned weapon gives null rather than the existing
        // entry, so callers can tell a new weapon from a repeat.
        if (GetWeaponByID(weaponID) != null) {
            return null;
        }
        // Same deep-copy template as for cars: weaponDict needs at least one entry, and the new
        // weapon starts with state 0 and level 0.
        JsonReader jr = new JsonReader(weaponData["weaponDict"][0].ToJson());
        JsonData json = JsonMapper.ToObject(jr);
        json["state"] = 0;
        json["job"] = weaponID;
        json["lv"] = 0;
        weaponData["weaponDict"].Add(json);

        LsTools.WriteFile("weaponDict.json", weaponData);
        MoutingBase weapon = new MoutingBase();
        weapon.state = int.Parse(json["state"].ToString());
        weapon.ID = int.Parse(json["job"].ToString());
        weapon.lv = int.Parse(json["lv"].ToString());
        weaponList.Add(weapon);

        return weapon;
    }
    /// <summary>
    /// 通过武器ID 获取武器
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public MoutingBase GetWeaponByID(int id) {
        for (int i = 0; i < weaponList.Count; i++) {
            if (weaponList[i].ID == id) {
                return weaponList[i];
            }
        }
        return null;
    }
    /// <summary>
    /// 通过index 值 获取同index的 CarData
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public CarData GetCarByIndex(int index) {
        for (int i = 0; i < carDataList.Count; i++) {
            if (carDataList[i].index == index) {
                return carDataList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Each SaveUser overload sets one top-level key in userData and rewrites the whole
    /// userData.json at once.
    /// </summary>
    public void SaveUser(string key , int value) {
        userData[key] = value;
        LsTools.WriteFile("userData.json", userData);
    }

    /// <summary>
    /// 保存float类型
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public void SaveUser(string key, float value) {
        userData[key] = value;
        LsTools.WriteFile("userData.json", userData);
    }

    public void SaveUser(string key, string value) {
        userData[key] = value;
        LsTools.WriteFile("userData.json", userData);
    }

    /// <summary>
    /// 保存玩家金币
    /// </summary>
    /// <param name="money"></param>
    public void SaveMoney(int money) {
        // money is a change added to the current total, so a negative value spends. The resulting
        // total is what gets stored.
        playerData.money += money;
        userData["money"] = playerData.money;
        LsTools.WriteFile("userData.json", userData);
    }

    public void SaveCarDict() {
        LsTools.WriteFile("carDict.json", carData);
    }

    /// <summary>
    /// Changes carDict in memory only, using the 1-based car index. SaveCarDict must follow for the
    /// change to reach carDict.json.
    /// </summary>
    public void SaveCarData(int index, string key, int value) {
        carData["carDict"][index - 1][key] = value;
    }

    public void SaveLevelDict() {
        LsTools.WriteFile("level.json", levelData);
    }

    /// <summary>
    /// 保存 关卡通关等级
    /// </summary>
    /// <param name="sceneID"></param>
    /// <param name="score"></param>
    /// <param name="distance"></param>
    public void SaveLevelScore(int sceneID, int score , int distance) {
        // Keeps the best run. A lower score returns without any change, while an equal score still
        // replaces the stored distance. Example: with 500 stored, a score of 480 is ignored, and a
        // score of 520 writes 520 with its distance to both levelDict and mapList before saving.
        int index = levelDataIndex(sceneID);
        if (score < mapList[index].score) {
            return;
        }
        Debug.Log(levelData["levelDict"][index].ToJson());
        levelData["levelDict"][index]["score"] = score;
        levelData["levelDict"][index]["distance"] = distance;

        MapData itemdata = mapList[index];
        itemdata.score = score;
        itemdata.distance = distance;
        mapList[index] = itemdata;

        SaveLevelDict();

    }

    /// <summary>
    /// 通过ID 获取关卡数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public MapData GetMapDataByID(int id) {
        // Linear search by map ID, returning null when the ID is not present.
        for (int i = 0; i < mapList.Count; i++) {
            if (mapList[i].id == id) {
                return mapList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the position in mapList. Returns -1 when the ID is unknown to read or
    /// missing from mapList.
    /// </summary>
    public int levelDataIndex(int id) {
        int index = -1;
        if (read.GetMapDataById(id) == null) {
            return index;
        }
        // The first mapList entry with a matching ID wins.
        for (int i = 0; i < mapList.Count; i++) {
            if (mapList[i].id == id) {
                return i;
            }
        }
        return index;
    }
    /// <summary>
    /// 解锁下一关
    /// </summary>
    public void AddLevel() {
        
        // Only scene IDs above 200 take part. After OpenLock updates the counters, the scene whose
        // ID is one higher is unlocked, so clearing 203 opens 204. If 204 is not a known map,
        // level.json is left unwritten.
        if(SceneID > 200) {
            OpenLock();
            int index = levelDataIndex(SceneID + 1);
            if (index == -1) {
                return;
            }
            levelData["levelDict"][index]["state"] = 1;
            mapList[index].state = 1;
            SaveLevelDict();
        }
    }
    /// <summary>
    /// 增加关卡
    /// </summary>
    void UpdateLevel(int levelID) {
        // Appends a new locked entry with zero score and distance to both levelDict and mapList,
        // cloned from the first levelDict entry. IDs that read does not know are ignored.
        // levelData changes only in memory here and reaches level.json on the next SaveLevelDict.
        if (read.GetMapDataById(levelID) != null) { 
            JsonReader jr = new JsonReader(levelData["levelDict"][0].ToJson());
            JsonData json = JsonMapper.ToObject(jr);
            // The copy is added before its fields are set. The list holds that same object, so the
            // later assignments still show up in levelDict.
            levelData["levelDict"].Add(json);
            json["score"] = 0;
            json["distance"] = 0;
            json["state"] = 0;
            json["id"] = levelID;
            MapData mapData = new MapData();
            mapData.id = levelID;
            mapData.score = 0;
            mapData.state = 0;
            mapData.distance = 0;
            mapList.Add(mapData);
        }
    }
    /// <summary>
    /// 游戏内全局 文本检测 
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public bool NameIsOK(string name) {
        // dirtyNames is never filled in the code shown, so it must be set before this method is
        // called.
        for (int i = 0; i < dirtyNames.Length; i++) {
            if (name.IndexOf(dirtyNames[i]) >= 0) {
                return false;
            }
        }
        return true;
    }

    public int GetScoreBySceneID(int sceneID) {
        // Throws if the scene is unknown, because levelDataIndex returns -1.
        return mapList[levelDataIndex(sceneID)].score;
    }

    /// <summary>
    /// ELoginUser builds the in-memory lists from the loaded JSON. It expects Start to have already
    /// filled userData, carData, weaponData and levelData.
    /// </summary>
    public void ReceiveData(NetCommand commandId, JsonData jData) {
        switch (commandId) {
            case NetCommand.ELoginUser:
                // An existing playerData is reused and refilled from userData rather than
                // replaced.
                if (playerData == null) {
                    playerData = new PlayerData();
                }
                playerData.SetJsonData(userData);
                carDataList.Clear();
                // Rebuilds the car list from carDict in array order, so positions match the JSON.
                for (int i = 0; i < carData["carDict"].Count; i++) {
                    CarData car = new CarData();
                    car.SetJsonData(carData["carDict"][i]);
                    carDataList.Add(car);
                }
                // Like the car list, the weapon list and map list are cleared first, so a repeated
                // login does not add duplicate entries.
                weaponList.Clear();
                for (int i = 0; i < weaponData["weaponDict"].Count; i++) {
                    MoutingBase weapon = new MoutingBase();
                    // Values are parsed from their text form, so a field that is not an integer
                    // makes int.Parse throw.
                    weapon.state = int.Parse(weaponData["weaponDict"][i]["state"].ToString());
                    weapon.ID = int.Parse(weaponData["weaponDict"][i]["job"].ToString());
                    weapon.lv = int.Parse(weaponData["weaponDict"][i]["lv"].ToString());
                    weaponList.Add(weapon);
                }
                mapList.Clear();
                for (int i = 0; i < levelData["levelDict"].Count; i++) {
                    MapData mapData = new MapData();
                    mapData.state = int.Parse(levelData["levelDict"][i]["state"].ToString());
                    mapData.id = int.Parse(levelData["levelDict"][i]["id"].ToString());
                    mapData.score = int.Parse(levelData["levelDict"][i]["score"].ToString());
                    mapData.distance = int.Parse(levelData["levelDict"][i]["distance"].ToString());
                    if (mapData.state == 0) {
                        isUpdateLevel = false;
                    }
                    mapList.Add(mapData);
                }
                string xx = XXTea.Encrypt("123456");
                string t = XXTea.Decrypt(xx);
                // The loop body runs once. Any map in read.MapDict whose ID is above that of the
                // last mapList entry is appended through UpdateLevel, so maps later added to the
                // game table appear as locked entries. mapList must be non-empty at this point.
                while (true) {
                    foreach (var item in read.MapDict.Values) {
                        if (item.id > mapList[mapList.Count - 1].id) {
                            UpdateLevel(item.id);
                        }
                    }
                    break;
                }
                break;
            // A server role list replaces carDataList only; carData and carDict.json stay as they
            // were.
            case NetCommand.ERolelist:
                carDataList.Clear();
                for (int i = 0; i < jData.Count; i++) {
                    CarData car = new CarData();
                    car.SetJsonData(jData[i]);
                    carDataList.Add(car);
                }
                break;
            // Empties mapList without refilling it, while levelData stays untouched.
            case NetCommand.ELevelsList:
                mapList.Clear();
                break;
            default:
                break;
        }
    }
}
