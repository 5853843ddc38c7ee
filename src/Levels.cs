/*
 * Runs a level-selection screen. Start wires the buttons, shows the player's money and gold, and
 * fills every map tile from the level list. While a tile is being dragged, Update lifts and scales
 * each tile by its horizontal distance from the screen centre, and the tile that lands at the
 * centre becomes scenelockID. Clicking a locked tile, or pressing race on a locked level, opens
 * the unlock popup. Confirming the popup checks the level's unlock rule, may spend currency, marks
 * the level state 1 both in memory and in the saved level dictionary, and redraws the tiles.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class Levels : UIBase {

    /// <summary>
    /// Level id shared by tile clicks, the centring pass, unlocking and entering. Tiles are named
    /// by id minus 100, and saved entries are indexed by id minus 101; for example, id 103 maps to
    /// "Btn_Mini Map3" and levelDict[2].
    /// </summary>
    private int scenelockID;

    /// <summary>
    /// Unlock popup, shown and hidden only through SetActive.
    /// </summary>
    private GameObject lockFrame;
    private UIMainMenu menu;
    private UILabel money;
    private UILabel gold;
    /// <summary>
    /// Set by a drag on any tile and cleared when centring finishes; while it is true, Update
    /// re-lays out every tile each frame.
    /// </summary>
    private bool _isDragging = false;

    //ui组件的父级
    private UIScrollView mapView;
    //滚动的gameobj
    private UIGrid mapGrid;
    //立即停止的组件
    private UICenterOnChild mapCenterOnChild;
    //点击开始按钮的btn
    private GameObject clickBnt;
    // Use this for initialization

    void Start () 
    {
        // The true argument lets the lookup find the menu even while it is inactive; Return_Button
        // later reactivates it.
        menu = GameManager.GetInstance().uiMain.GetComponentInChildren<UIMainMenu>(true);

        UIButton startGameBtn = transform.Find ("Btn_Race").GetComponent<UIButton> ();
        // The race button works on whatever scenelockID currently holds, which is normally the
        // centred tile.
        UIEventListener.Get (startGameBtn.gameObject).onClick = SendLevelData;


        UIButton backBtn = transform.FindChild ("TOP/Btn_Return").GetComponent<UIButton> ();
        UIEventListener.Get(backBtn.gameObject).onClick = Return_Button;

        //这个弹窗的关闭，其实就是将其设置成不可见，其父对象还是active = true
        lockFrame = transform.Find ("UnLockCopy").gameObject;
        UIButton cancelLock = lockFrame.transform.Find ("Btn_Cancel").GetComponent<UIButton> ();
        // Cancel only hides the popup, and confirm runs the unlock through openLockFrame.
        UIEventListener.Get (cancelLock.gameObject).onClick = closeLockFrame;
        UIButton confirmbtn = lockFrame.transform.Find ("Btn_Confirm").GetComponent<UIButton> ();
        UIEventListener.Get (confirmbtn.gameObject).onClick = openLockFrame;

        //初始化选择关卡界面的money和gold显示
        money = transform.FindChild ("TOP/Pic_DollarFrame/Lab_Dollar").GetComponent<UILabel> ();
        // These labels are filled once here; after that only receiveUnLock refreshes them, once it
        // has spent currency.
        money.text = DataManager.GetInstance().playerData.money.ToString();
        gold = transform.FindChild ("TOP/Pic_GoldBarFrame/Lab_GoldBar").GetComponent<UILabel> ();
        gold.text = DataManager.GetInstance().playerData.gold.ToString();

        menu.CloseDoor();

        //初始化关卡界面
        setMapData();

        // These scroll references are looked up after setMapData, which finds tiles by full path
        // instead of through them.
        mapView = transform.FindChild ("World Map/Scroll View_Map").GetComponent<UIScrollView>();

        //这是选择关卡界面的滚动gameobj
        mapGrid = mapView.transform.FindChild("UI Grid").GetComponent<UIGrid>();

        //立即停止的组件
        mapCenterOnChild = mapGrid.GetComponent<UICenterOnChild>();

        //新手引导的状态
        if (DataManager.GetInstance().playerData.guidance >= 2 && DataManager.GetInstance().playerData.guidance <= 5) {
            // While guidance is between 2 and 5 inclusive, the talk state is added and scrolling
            // is turned off, so the map cannot be dragged during the guide.
            GameManager.GetInstance ().AddGameState(GameState.EGameTalk);          //添加新手引导的状态
            mapView.enabled = false;
        }
        //设置滚动的OnFinished委托
        mapCenterOnChild.onFinished = onMoveChildEnd;

        //设设置关卡界面的地图滚动托拽
        for (int i = 0; i < mapGrid.GetChildList().Count; i++)
        {
            GameObject itemButton = mapGrid.GetChild(i).gameObject;
            // The drag handler only raises _isDragging; the actual repositioning happens in
            // Update.
            UIEventListener.Get(itemButton ).onDrag = SetDragTrue;

        }

        // Initial layout pass, so tiles get their height and scale, and a centred id is picked,
        // before any drag happens.
        onMomentumMoveView();
    }

    /// <summary>
    /// 设置关卡界面的数据
    /// </summary>
    void setMapData()
    {
        // Ids above 200 are skipped; every other id addresses its tile as "Btn_Mini Map" plus id
        // minus 100, so id 101 maps to Btn_Mini Map1.
        List<MapData> mapList = DataManager.GetInstance ().mapList;
        for (int i = 0; i < mapList.Count; i++) {
            if(mapList[i].id>200)
            {
                continue;
            }
            UIButton mapBtn = transform.FindChild("World Map/Scroll View_Map/UI Grid/Btn_Mini Map"+(mapList[i].id-100)).GetComponent<UIButton>();
            // The id is stored on the button; SendLock and onMomentumMoveView read it back with
            // int.Parse.
            mapBtn.gameObject.SetUserData(mapList[i].id);
            UIEventListener.Get(mapBtn.gameObject).onClick = SendLock;
            GameObject bestFrame = transform.Find("World Map/Scroll View_Map/UI Grid/Btn_Mini Map"+(mapList[i].id-100)+"/BestFrame").gameObject;
            UISprite lockPic = transform.Find("World Map/Scroll View_Map/UI Grid/Btn_Mini Map"+(mapList[i].id-100)+"/Pic_Map1").gameObject.GetComponent<UISprite>();

            // State 1 means unlocked: full colour, button enabled, best score shown and lock icon
            // hidden. Any other state greys the tile to 133/255, disables the button and shows the
            // lock icon that SendLock later tests.
            if(mapList[i].state == 1)
            {
                mapBtn.defaultColor = new Color(1.0f,1.0f,1.0f,1.0f);
                mapBtn.enabled  = true;
                bestFrame.SetActive(true);
                bestFrame.transform.Find("Lab_Best").GetComponent<UILabel>().text = mapList[i].score.ToString();
                transform.Find("World Map/Scroll View_Map/UI Grid/Btn_Mini Map"+(mapList[i].id-100)+"/Pic_Lock").gameObject.SetActive(false);
            }
            else
            {
                mapBtn.defaultColor = new Color(133.0f/255.0f,133.0f/255.0f,133.0f/255.0f,1.0f);
                mapBtn.enabled = false;
                bestFrame.SetActive(false);
                transform.Find("World Map/Scroll View_Map/UI Grid/Btn_Mini Map"+(mapList[i].id-100)+"/Pic_Lock").gameObject.SetActive(true);
            }

            Transform msc = transform.Find("World Map/Scroll View_Map/UI Grid/Btn_Mini Map"+(mapList[i].id-100)+"/msc");
            print(msc.name);
            // The bonus percentages come from the read table's MapDict, keyed by id, not from the
            // mapList entry.
            MapData mapdata = DataManager.GetInstance().read.MapDict[mapList[i].id];
            msc.FindChild("Lab_grade").GetComponent<UILabel>().text = "分数+"+mapdata.addScore+"%";
            msc.FindChild("Lab_dollar").GetComponent<UILabel>().text = "美金+"+mapdata.AddDollar+"%";


        }
    }

    /// <summary>
    /// 设置并显示解锁的弹框上的信息
    /// </summary>
    /// <param name="go">Go.</param>
    void SendLock(GameObject go)
    {
        // Remembering the clicked id is what lets the confirm button unlock this particular tile.
        scenelockID = int.Parse(go.GetUserData());
        MapData mapData = DataManager.GetInstance ().read.GetMapDataById (scenelockID);
        // An active lock icon, set by setMapData, is what marks the tile as locked here.
        if(go.transform.Find("Pic_Lock").gameObject.activeSelf)
        {
            lockFrame.SetActive(true);
            UILabel needNum = lockFrame.transform.Find("Lab_UnLock/Lab_UnLockNeed").GetComponent<UILabel> ();
            needNum.text = mapData.unlock.ToString();
            UILabel mapName = lockFrame.transform.Find("Lab_Remind/Lab_MapName").GetComponent<UILabel>();
            mapName.text = mapData.name;
            UISprite sprite = lockFrame.transform.Find ("Lab_UnLock/Pic_UnLockNeed").GetComponent<UISprite> ();
            // Type 2 shows a dollar icon with the cost, and type 3 shows a gold icon. Type 5 hides
            // the icon and asks for a score of unlock on 炼狱火山. Type 6 hides the icon and names the
            // car whose id is unlock. Any other type leaves the icon as it was last set.
            if(mapData.type == 2)
            {
                sprite.gameObject.SetActive(true);
                sprite.spriteName = "dollar1";
            }else if(mapData.type == 3)
            {
                sprite.gameObject.SetActive(true);
                sprite.spriteName = "gold";
            }else if(mapData.type == 5)
            {
                sprite.gameObject.SetActive(false);
                needNum.text = "炼狱火山达到" + mapData.unlock + "分解锁";
            }else if(mapData.type == 6)
            {
                sprite.gameObject.SetActive(false);
                needNum.text = "拥有" + DataManager.GetInstance().read.GetCarSeverDataByID(mapData.unlock).name + "解锁";
            }
        }else
		{
			// receiveRank has an empty body, so clicking an unlocked tile only updates
			// scenelockID.
			receiveRank(null);


        }
    }

	void receiveRank(JsonData data)
	{
    }

    /// <summary>
    /// 打开解锁窗
    /// </summary>
    /// <param name="go">Go.</param>
    void openLockFrame(GameObject go)
    {
        // Passes straight to receiveUnLock with no data.
        receiveUnLock(null);
    }

    /// <summary>
    /// 关闭解锁窗
    /// </summary>
    /// <param name="go">Go.</param>
    void closeLockFrame(GameObject go)
    {
        lockFrame.SetActive(false);
    }

    void Update()
    {
        if(_isDragging)
        {
         // Runs every frame for as long as a drag is flagged.
         onMomentumMoveView();
        }



    }

    void SetDragTrue(GameObject go,Vector2 point)
    {
        _isDragging = true;
    }
    
    //地图移动停止时的回调
    void onMoveChildEnd()
    {
        // Once centring settles, one final pass lets the snapped tile fall within the 5-pixel
        // window and become scenelockID.
        _isDragging = false;
        onMomentumMoveView();
    }

    //滚动地图时候的回调
    void onMomentumMoveView()
    {
        // Height is y = -(638 - dist) * 0.05, so a centred tile (dist 0) sits at -31.9, a tile at
        // 638 px sits at 0, and tiles farther out move above 0.
        float moveMax = 638f;
        for (int i = 0; i < mapGrid.GetChildList().Count; i++)
        {
            GameObject child = mapGrid.GetChild(i).gameObject;
            //child到地图中心点的差
            float distToCenter = Mathf.Abs(Screen.width /2 - GameManager.GetInstance()._uiCamera.WorldToScreenPoint(child.transform.position).x);
            float y = -(moveMax-distToCenter)*0.05f;
            child.transform.localPosition = new Vector3(child.transform.localPosition.x,y,0);
            // A tile within 5 px of the centre becomes the current level.
            if(distToCenter < 5)
            {
                scenelockID = int.Parse(child.GetUserData());
            }

            // scale = |1 - dist * 0.15 / (width/2)|, using integer half-width. At width 1280 and
            // dist 320 this gives 0.925, and at the edge (640) it gives 0.85. The value exceeds 1
            // only beyond about 13 half-widths, and such a tile is scaled to 0.
            float scalePerPixel = 0.15f/((Screen.width/2));
            float scale = Mathf.Abs(1 - distToCenter * scalePerPixel);
            if(scale > 1)
            {
                scale = 0;
            }
            child.transform.localScale = new Vector2(scale,scale);
        }
    }

    void receiveUnLock(JsonData data)
    {

        // The analytics event is logged before any condition is checked.
        DCEvent.onEvent("unlockLevel", DataManager.GetInstance().read.GetMapDataById(scenelockID).name);

        // The popup closes before the rule check, whatever the outcome.
        lockFrame.SetActive(false);

        MapData mapData = DataManager.GetInstance ().read.GetMapDataById (scenelockID);
        if(mapData.type == 2)
        {
            // For type 2 the negative cost goes to setAddMoney; a true result stops here without
            // unlocking, otherwise the money label is refreshed. Type 3 does the same with gold.
            if(menu.setAddMoney(-mapData.unlock,"解锁关卡："+DataManager.GetInstance().read.GetMapDataById (scenelockID).name))
            {//流水线报错
                return ;
            }
            money.text = DataManager.GetInstance().playerData.money.ToString();
        }else if(mapData.type == 3)
        {
            if(menu.setAddGold(-mapData.unlock,"解锁关卡："+DataManager.GetInstance().read.GetMapDataById (scenelockID).name))
            {//流水线报错
                return ;
            }
            gold.text = DataManager.GetInstance().playerData.gold.ToString();
        }
        else if(mapData.type == 5)
        {
            // For type 5 the previous id's score must reach unlock; for example, unlocking 105
            // needs map 104 to have a score of at least unlock.
            MapData tempMapData = DataManager.GetInstance ().GetMapDataByID (scenelockID - 1);
            if(tempMapData.score < mapData.unlock)
            {
                return ;
            }
        }
        else if (mapData.type == 6)
        {
            // For type 6 the player must own the car whose id is unlock.
            CarData tempCarData = DataManager.GetInstance().GetCarByID(mapData.unlock);
            if (tempCarData == null) {
                return;
            }
        }
        

        List<MapData> mapList = DataManager.GetInstance ().mapList;
        for (int i = 0; i < mapList.Count; i++)
        {
            // The matching mapList entry is set to state 1, so SendLevelData and setMapData both
            // treat the level as open.
            if(mapList[i].id ==scenelockID)
            {
                mapList[i].id = scenelockID;
                mapList[i].state = 1;
            }
        }
        // The same change is written to the saved dictionary at index id minus 101 and persisted,
        // and then every tile is redrawn.
        DataManager.GetInstance().levelData["levelDict"] [scenelockID-101]["state"] = 1;
        DataManager.GetInstance().SaveLevelDict();
        setMapData();
    }

    void Return_Button(GameObject go)
    {
        // The main menu is reactivated before this screen closes.
        menu.gameObject.SetActive(true);
        this.Close();
    }

    /// <summary>
    /// 进入关卡
    /// </summary>
    /// <param name="go">Go.</param>
    void SendLevelData(GameObject go)
    {
        MapData mapData = DataManager.GetInstance().read.GetMapDataById (scenelockID);
        bool unlock = false;
        // Only the first entry with a matching id is checked; a level missing from mapList counts
        // as locked.
        for (int i = 0; i < DataManager.GetInstance ().mapList.Count; i++) {
            if(DataManager.GetInstance ().mapList[i].id == scenelockID)
            {
                if(DataManager.GetInstance ().mapList[i].state == 1)
                {
                    unlock = true;
                    break;
                }else{
                    break;
                }
            }
        }

        if(unlock)
        {
            EnterLevel(null);
        }else{
            // Fills the popup the same way SendLock does, with the map name set last.
            lockFrame.SetActive(true);

            UILabel needNum = lockFrame.transform.Find("Lab_UnLock/Lab_UnLockNeed").GetComponent<UILabel> ();
            needNum.text = mapData.unlock.ToString();
            UISprite sprite = lockFrame.transform.Find ("Lab_UnLock/Pic_UnLockNeed").GetComponent<UISprite> ();
            UILabel mapName = lockFrame.transform.Find("Lab_Remind/Lab_MapName").GetComponent<UILabel>();
            if(mapData.type == 2)
            {
                sprite.gameObject.SetActive(true);
                sprite.spriteName = "dollar1";
            }else if(mapData.type == 3)
            {
                sprite.gameObject.SetActive(true);
                sprite.spriteName = "gold";
            }else if(mapData.type == 5)
            {
                sprite.gameObject.SetActive(false);
                needNum.text = "炼狱火山达到" + mapData.unlock + "分解锁";
            }else if(mapData.type == 6)
            {
                sprite.gameObject.SetActive(false);
                needNum.text = "拥有" + DataManager.GetInstance().read.GetCarSeverDataByID(mapData.unlock).name + "解锁";
            }
            mapName.text = mapData.name;
        }
    }

    /// <summary>
    /// 进入得分界面
    /// </summary>
    /// <param name="data">Data.</param>
    void EnterLevel(JsonData data)
    {
        // Logs the level start by name and stores SceneID before adding the battle state, passing
        // data along (null from SendLevelData).
        DCLevels.begin(DataManager.GetInstance().read.GetMapDataById (scenelockID).name);
        DataManager.GetInstance ().SceneID = scenelockID;

        GameManager.GetInstance().AddGameState(GameState.EGameStateBattle,data);          //添加开始游戏状态
    }
}
