/*
 * Builds a shop window and runs its purchase flow. Start reads the opener's name from _data to
 * pick a tab, then instantiates one Item_Shop per shop entry except type 3, placing type 1 under
 * the gold grid and type 2 under the dollar grid. Clicking an item sends its shop id to
 * GameManager.BuyByProductId. BuyShopItemByID stores cost, amount and type in fields, registers a
 * per-id callback and opens a confirmation dialog that reports back to CompleteDialog.
 * CompleteDialog then sets the dialog's OK action to that callback, followed by the success
 * message and payment statistics.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;

public class ShopUI : UIBase {

    //购买金币的时候相关组件
    private UIGrid goldGrid;
    private UIGrid dollarGrid;

    //购买时传给数据中心的参数
    private int CostCount;
    /// <summary>
    /// Set with CostCount (price in hundredths) by BuyShopItemByID; this is the amount that
    /// BuyComplete credits.
    /// </summary>
    private int ItemCount;

    //购买的道具ID
    private int shopID;

    private UIMainMenu _menu;

    // Use this for initialization

    //商店ui中的回调，
    private Dictionary<int,VoidDelegate> shopCallback = new Dictionary<int,VoidDelegate>();

    //购买金币用的
    private int BuyType;            //用来当作判断看是金币还是美金
    
    /// <summary>
    /// Looked up lazily on first use and cached; unlike Levels, this lookup skips inactive
    /// children.
    /// </summary>
    private UIMainMenu menu {
        get {
            if(_menu == null) {
                _menu = GameManager.GetInstance().uiMain.GetComponentInChildren<UIMainMenu>();
            }
            return _menu;
        }
    }
    
    void Start()
    {
        string openerName = _data ["name"].ToString ();
        UIButton backBtn = transform.FindChild("Btn_Exit").GetComponent<UIButton>();           //金币界面返回按钮
        UIEventListener.Get(backBtn.gameObject).onClick = CloseShopUI;

        goldGrid = transform.FindChild("Pic_ShopFrame/MainFrame/Scroll View/Btn_Gold").GetComponent<UIGrid>();
        dollarGrid = transform.FindChild("Pic_ShopFrame/MainFrame/Scroll View/Btn_Dollar").GetComponent<UIGrid>();
        
        // "money_Btn" selects the Btn_Dollar tab and "dollar_Btn" selects Btn_Gold; any other name
        // leaves the tabs untouched.
        if(openerName == "money_Btn")
        {
            UIToggle dollarToggle = transform.FindChild("Pic_ShopFrame/LabFrame/Btn_Dollar").GetComponent<UIToggle>();        //商店界面美金显示
            dollarToggle.Set(true);
        } else if (openerName == "dollar_Btn") {
            UIToggle goldToggle = transform.FindChild("Pic_ShopFrame/LabFrame/Btn_Gold").GetComponent<UIToggle>();           //金币显示
            goldToggle.Set(true);

        }

        UnityEngine.Object shopPrefab = Resources.Load("Prefabs/UI/Item_Shop");
        foreach(ShopData shopData in DataManager.GetInstance().read.shopDict.Values)
        {
            // Type 3 entries are not listed, though BuyShopItemByID still accepts them.
            if(shopData.shopType == 3)
            {
                continue ;
            }
            GameObject shopItem = GameObject.Instantiate(shopPrefab) as GameObject;
            UISprite propSprite = shopItem.transform.FindChild("Btn_ItemFrame/Pic_Item").GetComponent<UISprite>();
            UILabel propNum = shopItem.transform.FindChild("Btn_ItemFrame/Lab_ItemNum").GetComponent<UILabel>();
            UISprite propCost = shopItem.transform.FindChild("Btn_ItemFrame/Pic_Price").GetComponent<UISprite> ();
            UILabel priceLabel = shopItem.transform.FindChild("Btn_ItemFrame/Lab_Price").GetComponent<UILabel> ();
            UILabel propName = shopItem.transform.FindChild("Btn_ItemFrame/Lab_name").GetComponent<UILabel>();
            propNum.text = shopData.showmsg;
            propSprite.spriteName = shopData.img;
            // Resizes the sprite to its native pixel size.
            propSprite.MakePixelPerfect();
			propName.text = shopData.name;

            //道具点击购买
            UIButton shopbtn = shopItem.transform.FindChild("Btn_ItemFrame").GetComponent<UIButton>();
            // The shop id stored here is parsed back by BuyShopItem.
            shopbtn.gameObject.SetUserData(shopData.shopID);
            UIEventListener.Get(shopbtn.gameObject).onClick = BuyShopItem;

            // The price icon comes from the item table, looked up by costID.
            propCost.spriteName = DataManager.GetInstance().read.GetItemById(shopData.costID).img;
            propCost.MakePixelPerfect();    
            if(shopData.recommend == 1)
            {
                shopItem.transform.FindChild("Btn_ItemFrame/Pic_recommend").gameObject.SetActive(true);
            }else{
                shopItem.transform.FindChild("Btn_ItemFrame/Pic_recommend").gameObject.SetActive(false);
            }

            //类型在商店表中有，就是说是金币和美金，只有1和2这两类
            if(shopData.shopType == 1)
            {
                // Prices are stored in hundredths, so 600 is shown as "6" and 650 as "6.5". Types
                // other than 1 and 2 are instantiated but added to neither grid.
                priceLabel.text = (shopData.costCount/ 100.0f)+ "";
                goldGrid.AddChild (shopItem.transform);

            }else if(shopData.shopType == 2)
            {
                priceLabel.text = (shopData.costCount/100.0f) + "";
                dollarGrid.AddChild (shopItem.transform);

            }
            // Reparenting keeps world scale, so the local scale is reset to one afterwards.
            shopItem.transform.localScale = Vector3.one;
        }

    }
    /// <summary>
    /// Adds the shop callback.
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="callback">Callback.</param>
    private void addShopCallback(int id,VoidDelegate callback){
        // Any earlier callback for the same id is replaced, and a null callback becomes
        // BuyComplete.
        if (shopCallback.ContainsKey (id)) {
            shopCallback.Remove(id);
        }
        if (!shopCallback.ContainsKey (id)) {
            shopCallback.Add (id, callback);
        }
        if (callback == null) {
            Debug.Log("Buy Complete");
            shopCallback[id] = BuyComplete;
        }
    }


    /// <summary>
    /// Pushs the shop callback.
    /// </summary>
    /// <returns>The shop callback.</returns>
    /// <param name="id">Identifier.</param>
    private VoidDelegate popShopCallback(int id){
        // Removing on read means each registered callback is handed out once; null is returned
        // when none exists.
        if (shopCallback.ContainsKey (id)) {
            Debug.Log("push  id  "+id);
            VoidDelegate callback = shopCallback[id];
            shopCallback.Remove(id);
            return callback;
        }
        return null;
    }

    void BuyShopItem(GameObject go)
    {
        // The user data set in Start holds the shop id.
        shopID = int.Parse(go.GetUserData().ToString());
        GameManager.GetInstance().BuyByProductId(this.shopID, null , null);
    }

    /// <summary>
    /// Bies the shop item by I.
    /// </summary>
    /// <returns>The shop item by I.</returns>
    /// <param name="ID">Identifier.</param>
    /// <param name="callback">Callback.</param>
    public void BuyShopItemByID(int ID, VoidDelegate callback = null){
        // Registered before the dialog opens so that CompleteDialog can pop it.
        addShopCallback (ID,callback);
        shopID = ID;
        ShopData shopData = DataManager.GetInstance().read.GetShopByID(shopID);
        
        JsonData data = new JsonData();
        CostCount = shopData.costCount;
        ItemCount = shopData.ShopItem[0].costCount;
        BuyType = shopData.shopType;
        // Types 2 and 3 use integer division in the prompt (650 shows 6), while type 1 uses float
        // division (650 shows 6.5); any other type opens no dialog.
        if (shopData.shopType == 2 || shopData.shopType == 3)  {                  //说明购买美金
            data["Data"] = "是否消费"+ shopData.costCount/100 +"人民币购买"+ shopData.ShopItem[0].costCount +"美金？";
        } else if (shopData.shopType == 1) {             //说明购买金币
            data["Data"] = "是否消费"+  shopData.costCount/100.0f +"人民币购买"+ shopData.ShopItem[0].costCount +"金砖？";
        } else {
            return;
        }
        
        data["PayCode"] = shopData.payCode;
        data["ltPayCode"] = shopData.ltPayCode;
        data["dxPayCode"] = shopData.dxPayCode;
        data["mgPayCode"] = shopData.mgPayCode;
        data["ydPayCode"] = shopData.ydPayCode;
        data["ShopId"] = shopID.ToString();
        
        // CompleteDialog is the dialog's result handler.
        GameManager.GetInstance().AddGameState(GameState.EGameStateDiaglg2, data, CompleteDialog);
    }

	void DataEyePayStatistics(){
		// The transaction id is the current timestamp, and CostCount is reported in CNY.
		string tranId = GameManager.GetCurrentTimeStamp().ToString();
		
		DCVirtualCurrency.paymentSuccess(tranId,string.Empty,CostCount,"CNY","CMMSDK");
	}

    /// <summary>
    /// state is not read. isgold is true only for type 1, so type 3 is treated as dollars.
    /// </summary>
    void CompleteDialog(int state)
    {
        UIDialog dialog = GameManager.GetInstance().uiDialog.GetComponent<UIDialog>();
        bool isgold = false;

        //如果类型是2就是美金，1就是金币， 这里就只判断这两种类型
        if(BuyType == 2)
        {
            isgold = false;
            
        }else if(BuyType == 1)
        {
            isgold = true;
        }
        dialog.SetBuyType(isgold, CostCount);
        // Plain assignment drops any earlier OK handler; the handlers then run in order: popped
        // callback, showPayOK, statistics. Combining with a null delegate still leaves the two
        // appended handlers.
        dialog.OnClickOKFunc = popShopCallback(shopID);
        dialog.OnClickOKFunc += showPayOK;
		dialog.OnClickOKFunc += DataEyePayStatistics;
        
    }
    
    /// <summary>
    /// The reported balance is the current amount plus ItemCount, taken before crediting; type 3
    /// credits nothing here.
    /// </summary>
    void BuyComplete()
    {   
        DCEvent.onEvent("buy", DataManager.GetInstance ().read.GetShopByID (shopID).name);
        if(BuyType == 2)            //2是美金，1是金币
        {
            DCCoin.gain("充值", "美元", ItemCount, DataManager.GetInstance ().playerData.money + ItemCount);
            menu.setAddMoney(ItemCount, "");
        }else if(BuyType == 1)
        {		
            DCCoin.gain("充值", "金砖", ItemCount, DataManager.GetInstance ().playerData.gold + ItemCount);
            menu.setAddGold(ItemCount, "");
        }
    }
    
    void showPayOK()
    {
        JsonData tempDialog = new JsonData();
        tempDialog["Data"] = "购买成功！";
        GameManager.GetInstance().AddGameState(GameState.EGameStateDiaglg, tempDialog);
    }

    void BuyCallBack()
    {
        // Credits ItemCount as gold whatever BuyType holds, then shows the success dialog.
        menu.setAddGold(ItemCount, "");
        JsonData tempDialog = new JsonData();
        tempDialog["Data"] = "购买成功！";
        GameManager.GetInstance().AddGameState(GameState.EGameStateDiaglg, tempDialog);
    }

    /// <summary>
    /// 关闭购买界面
    /// </summary>
    /// <param name="go">Go.</param>
    void CloseShopUI(GameObject go)
    {
        this.Close();
    }
}
