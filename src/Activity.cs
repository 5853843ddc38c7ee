/*
 * Shop panel for three one-off gifts, a month card and a car. Start puts each buy button into
 * either a sold state or a click handler, based on saved PlayerData flags and the cars already
 * owned. When DataManager.ShowPayDialog is false, a purchase goes straight through
 * GameManager.BuyByProductId; otherwise it goes through a confirm dialog whose OK callback runs
 * the same completion method. giftID, costRMB and monthCardButton carry state from the click
 * handler to those later callbacks, so each must be set before the purchase starts. Completion
 * grants the shop items, saves the flags, reports the payment and shows a success dialog.
 */
using LitJson;
using UnityEngine;
using System.Collections.Generic;

public class Activity : UIBase
{
    public UIButton colseBtn;
    /// <summary>
    /// Shared PlayerData instance; every flag changed on it here is written right after through
    /// DataManager.SaveUser.
    /// </summary>
    private PlayerData playerConfig;
    /// <summary>
    /// Shop cost of the gift whose confirm dialog is open, handed to UIDialog.SetBuyType when that
    /// dialog calls back.
    /// </summary>
    private float costRMB;
    /// <summary>
    /// Month card button remembered by monthCard_Button, so that monthCard_Complete, which takes no
    /// arguments, can refresh its label.
    /// </summary>
    private GameObject monthCardButton;
    /// <summary>
    /// Shop id of the gift being bought; BuyComplete reads it to pick the items, flags and labels,
    /// so each gift click sets it before purchasing.
    /// </summary>
    private int giftID;
    /// <summary>
    /// Shop ids for the gifts, used both to look up shop data and to compare against giftID.
    /// </summary>
    private int yimaogift = 300002;
    private int monthgift = 300001;
    private int cheshengift = 300003;
    void Start()
    {
        costRMB = 0f;
        playerConfig = CInstance<DataManager>.GetInstance().playerData;
        UIEventListener.Get(colseBtn.gameObject).onClick = CloseUI;
        //月卡礼包
        UIButton monthCard_btn = transform.Find("pic_bg/pci_show/pic_month/gold/pic_buy").GetComponent<UIButton>();
        UIEventListener.Get(monthCard_btn.gameObject).onClick = monthCard_Button;
        // Applies the saved month card state to the button before the first click.
        monthCardConfig(monthCard_btn.gameObject);


        //一毛礼包
        UIButton YimaoButton = transform.Find("pic_bg/pci_show/pic_gift1/pic_one/dollar/pic_rmb/pic_buy").GetComponent<UIButton>(); ;
        // A saved flag of 1 shows the gift as bought and leaves the button without a handler;
        // otherwise the click handler is attached.
        if (playerConfig.isYimao == 1)
        {
            YimaoButton.isEnabled = false;
            YimaoButton.transform.Find("Lab1").GetComponent<UILabel>().text = "已购买";
        }
        else
        {
            UIEventListener.Get(YimaoButton.gameObject).onClick = Yimao_Button;
        }
        //车神礼包
        UIButton godRaceCarButton = transform.Find("pic_bg/pci_show/pic_gift2/pic_one/pic_rmb/pic_buy").GetComponent<UIButton>(); 
        if (playerConfig.isBuyChenshen == 1)
        {
            godRaceCarButton.isEnabled = false;
            godRaceCarButton.transform.Find("Lab1").GetComponent<UILabel>().text = "已购买";
        }
        else
        {
            UIEventListener.Get(godRaceCarButton.gameObject).onClick = CheShen_Button;
        }
        //黑蝠战车
        UIButton HeifuCarBuy = transform.Find("pic_bg/pci_show/pic_car/pic_one/pic_rmb/pic_buy").GetComponent<UIButton>(); 
        // The car is offered only while no car with id 1006 is owned; ownership is checked through
        // DataManager rather than through a saved flag.
        if (CInstance<DataManager>.GetInstance().GetCarByID(1006) == null)
        {
            UIEventListener.Get(HeifuCarBuy.gameObject).onClick = ClickHeiFu;
        }
        else
        {
            HeifuCarBuy.isEnabled = false;
            HeifuCarBuy.transform.Find("Lab1").GetComponent<UILabel>().text = "已拥有";
        }
    }

    //购买黑蝠战车
    private void ClickHeiFu(GameObject button)
    {

        // Buys product 300005 directly, with no ShowPayDialog check; the callback marks the offer
        // as owned, adds car 1006 and announces it by the name stored in CarDataDict.
        CInstance<GameManager>.GetInstance().BuyByProductId(300005, () =>
        {
            print("购买黑蝠战车成功");
            transform.Find("pic_bg/pci_show/pic_car/pic_one/pic_rmb/pic_buy").GetComponent<UIButton>().isEnabled = false;
            button.transform.Find("Lab1").GetComponent<UILabel>().text = "已拥有";
            CarData blackFu=CInstance<DataManager>.GetInstance().AddCarDataByCarID(1006);

           JsonData jd = new JsonData();
           // The name is looked up through the CarId of the CarData that AddCarDataByCarID
           // returned.
           jd["Data"] = "恭喜你获得: \n\n[FFF700FF]" + CInstance<DataManager>.GetInstance().read.CarDataDict[blackFu.CarId].name;
           CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateDiaglg, jd);
  
        });
     
    }
    //一毛礼包
    void Yimao_Button(GameObject go)
    {
        DCEvent.onEvent("button", "Yimao");
        // With ShowPayDialog false the purchase goes straight to BuyByProductId; giftID is set
        // first because BuyComplete reads it.
        if (!CInstance<DataManager>.GetInstance().ShowPayDialog)
        {
            giftID = yimaogift;
            CInstance<GameManager>.GetInstance().BuyByProductId(yimaogift, () =>
            {
                BuyComplete();
            });
            return;
        }
        Debug.Log("image   " + go.name);
        // The prompt shows cost / 100 using float division, so a costCount of 10 appears as 0.1.
        float cost = CInstance<DataManager>.GetInstance().read.GetShopByID(yimaogift).costCount;
        giftID = yimaogift;
        JsonData jd = new JsonData();
        jd["Data"] = "是否消费" + cost / 100 + "人民币购买购买一毛必拔礼包？";
        // ShopId, the pay codes and activeTag travel to the confirm dialog inside the JsonData;
        // CompleteDialog then hooks the dialog's OK button.
        jd["ShopId"] = yimaogift;
        jd["PayCode"] = CInstance<DataManager>.GetInstance().read.GetShopByID(yimaogift).payCode;
        jd["ltPayCode"] = CInstance<DataManager>.GetInstance().read.GetShopByID(yimaogift).ltPayCode;
        jd["dxPayCode"] = CInstance<DataManager>.GetInstance().read.GetShopByID(yimaogift).dxPayCode;
        jd["mgPayCode"] = CInstance<DataManager>.GetInstance().read.GetShopByID(yimaogift).mgPayCode;
        jd["ydPayCode"] = CInstance<DataManager>.GetInstance().read.GetShopByID(yimaogift).ydPayCode;
        jd["activeTag"] = "yiMao";
        costRMB = cost;
        // CompleteDialog is passed an int state that it does not read.
        CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateDiaglg3, jd, CompleteDialog);
    }

    //车神礼包
    void CheShen_Button(GameObject go)
    {
        // Same flow as Yimao_Button, using the cheshen shop id and activeTag.
        DCEvent.onEvent("button", "CheShen");
        if (!CInstance<DataManager>.GetInstance().ShowPayDialog)
        {
            giftID = cheshengift;
            CInstance<GameManager>.GetInstance().BuyByProductId(cheshengift, () =>
            {
                BuyComplete();
            });
            return;

        }

        float cost = CInstance<DataManager>.GetInstance().read.GetShopByID(cheshengift).costCount;
        giftID = cheshengift;
        JsonData jd = new JsonData();
        costRMB = cost;
        jd["Data"] = "是否消费" + cost / 100 + "人民币购买购买车神礼包？";
        jd["ShopId"] = cheshengift;
        jd["PayCode"] = CInstance<DataManager>.GetInstance().read.GetShopByID(cheshengift).payCode;
        jd["ltPayCode"] = CInstance<DataManager>.GetInstance().read.GetShopByID(cheshengift).ltPayCode;
        jd["dxPayCode"] = CInstance<DataManager>.GetInstance().read.GetShopByID(cheshengift).dxPayCode;
        jd["mgPayCode"] = CInstance<DataManager>.GetInstance().read.GetShopByID(cheshengift).mgPayCode;
        jd["ydPayCode"] = CInstance<DataManager>.GetInstance().read.GetShopByID(cheshengift).ydPayCode;
        jd["activeTag"] = "cheshen";
        CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateDiaglg3, jd, CompleteDialog);
    }

    private void CompleteDialog(int state)
    {
        UIDialog uiDialog = CInstance<GameManager>.GetInstance().uiDialog.GetComponent<UIDialog>();
        // SetBuyType gets the costRMB stored by the handler that opened the dialog; OK then runs
        // BuyComplete for whichever gift giftID holds.
        uiDialog.SetBuyType(true, costRMB);
        uiDialog.OnClickOKFunc = BuyComplete;
    }
    private void BuyComplete()
    {

        // Each shop item id is looked up as a car, then as a weapon, then as an item; the first
        // lookup that returns non-null decides how that entry is granted.
        List<MoutigUpCostValue> costValueList = CInstance<DataManager>.GetInstance().read.GetShopByID(giftID).ShopItem;
        for (int i = 0; i < costValueList.Count; i++)
        {
            CarSeverData carSeverData = CInstance<DataManager>.GetInstance().read.GetCarSeverDataByID(costValueList[i].costID);
            Mountig mountig = CInstance<DataManager>.GetInstance().read.GetMountingById(costValueList[i].costID);
            ItemData itemData = CInstance<DataManager>.GetInstance().read.GetItemById(costValueList[i].costID);
           
            if (carSeverData != null) //Car
            {

                CInstance<DataManager>.GetInstance().AddCarDataByCarID(costValueList[i].costID);
            }
            else if (mountig != null) //Weapon
            {
                CInstance<DataManager>.GetInstance().AddWeaponByWeaponID(costValueList[i].costID);
            }
            else if (itemData != null) //Diamon etc.
            {
                UIMainMenu mainMenu = CInstance<GameManager>.GetInstance()._panelMain.GetComponentInChildren<UIMainMenu>();
                // Of the item ids, only 10001 (credited through setAddMoney) and 10003 (through
                // setAddGold) are granted; any other item id is skipped. The source name is the
                // gift's name, or empty for any other giftID.
                if (costValueList[i].costID == 10001)
                {
                    string name = string.Empty;
                    if (giftID == yimaogift) {
                        name = "一毛礼包";
                    } else if (giftID == cheshengift) {
                        name = "车神";
                    }

                    mainMenu.setAddMoney(costValueList[i].costCount, name);
                }
                else if (costValueList[i].costID == 10003)
                {
                    string name = string.Empty;
                    if (giftID == yimaogift) {
                        name = "一毛礼包";
                    } else if (giftID == cheshengift) {
                        name = "车神";
                    }
                    mainMenu.setAddGold(costValueList[i].costCount, name);
                }
            }
        }

        // Disables the matching button and sets and saves the bought flag that Start checks.
        if (giftID == yimaogift)
        {
            Debug.Log("下发一毛礼包道具");
            transform.Find("pic_bg/pci_show/pic_gift1/pic_one/dollar/pic_rmb/pic_buy").GetComponent<UIButton>().isEnabled = false;
           transform.Find("pic_bg/pci_show/pic_gift1/pic_one/dollar/pic_rmb/pic_buy/Lab1").GetComponent<UILabel>().text = "已购买";
            playerConfig.isYimao = 1;
            CInstance<DataManager>.GetInstance().SaveUser("isBuyYimao",playerConfig.isYimao);
        }
        else if (giftID == cheshengift)
        {
            Debug.Log("下发车神礼包道具");
            transform.Find("pic_bg/pci_show/pic_gift2/pic_one/pic_rmb/pic_buy").GetComponent<UIButton>().isEnabled = false;
            transform.Find("pic_bg/pci_show/pic_gift2/pic_one/pic_rmb/pic_buy/Lab1").GetComponent<UILabel>().text = "已购买";
            playerConfig.isBuyChenshen = 1;
            CInstance<DataManager>.GetInstance().SaveUser("isBuyCheshen",playerConfig.isBuyChenshen);
        }
        // The order id is the current timestamp as text, and the reported amount is the shop
        // costCount in CNY.
        string OrderID = GameManager.GetCurrentTimeStamp().ToString();
        DCVirtualCurrency.paymentSuccess(OrderID, string.Empty,CInstance<DataManager>.GetInstance().read.GetShopByID(giftID).costCount, "CNY", "CMMSDK");
        JsonData jd = new JsonData();
        jd["Data"] = "购买成功！";
        CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateDiaglg, jd);

	}

    /// <summary>
    /// Month card counterpart of CompleteDialog: OK runs monthCard_Complete.
    /// </summary>
    private void monthCard_Dialog(int state)
    {
        UIDialog uiDialog = CInstance<GameManager>.GetInstance().uiDialog.GetComponent<UIDialog>();
        uiDialog.SetBuyType(true,costRMB);
        uiDialog.OnClickOKFunc = monthCard_Complete;
    }
    private void monthCard_Complete()
    {
        Debug.Log("下发月卡礼包道具");

        // A purchase starts a fresh card with monthIsBuy at 1 and zero claims, and both are saved
        // before the button is refreshed.
        playerConfig.monthIsBuy = 1;
        playerConfig.monthRewardCount = 0;
        CInstance<DataManager>.GetInstance().SaveUser("monthisBuy",playerConfig.monthIsBuy);
        CInstance<DataManager>.GetInstance().SaveUser("monthRewardCount",playerConfig.monthRewardCount);
        // Refreshes through monthCardButton, which monthCard_Button set before the purchase.
        monthCardConfig(monthCardButton);
        string OrderID = GameManager.GetCurrentTimeStamp().ToString();
        DCVirtualCurrency.paymentSuccess(OrderID, string.Empty,CInstance<DataManager>.GetInstance().read.GetShopByID(monthgift).costCount, "CNY", "CMMSDK");
        JsonData jd = new JsonData();
        jd["Data"] = "购买成功！";
        CInstance<GameManager>.GetInstance().AddGameState( GameState.EGameStateDiaglg,jd);
    }

    /// <summary>
    /// Both branches below contain the same claim logic; they differ only in whether an unbought
    /// card is purchased directly or through the confirm dialog.
    /// </summary>
    private void monthCard_Button(GameObject go)
    {
        DCEvent.onEvent("button", "monthCard");
		if (!CInstance<DataManager>.GetInstance().ShowPayDialog)
		{
			monthCardButton = go;

			if (playerConfig.monthIsBuy == 0)
			{
				CInstance<GameManager>.GetInstance().BuyByProductId(monthgift, () => 
					{
						monthCard_Complete();
					});
			}
			else
			{
				// A claim sets monthIsReward, adds one to the claim count and grants only the
				// card's first shop item; UILogin's new-day check clears monthIsReward, which
				// allows one claim per day.
				playerConfig.monthIsReward = 1;
				playerConfig.monthRewardCount = playerConfig.monthRewardCount + 1;
				MoutigUpCostValue costValue = CInstance<DataManager>.GetInstance().read.GetShopByID(monthgift).ShopItem[0];
				UIMainMenu mainMenu = CInstance<GameManager>.GetInstance()._panelMain.GetComponentInChildren<UIMainMenu>();
				if (costValue.costID == 10001)
				{
					mainMenu.setAddMoney(costValue.costCount, "月卡");
				}
				else if (costValue.costID == 10003)
				{
					mainMenu.setAddGold(costValue.costCount, "月卡");
				}
				CInstance<DataManager>.GetInstance().SaveUser("monthIsReward",playerConfig.monthIsReward);
				CInstance<DataManager>.GetInstance().SaveUser("monthRewardCount",playerConfig.monthRewardCount);
				// The 31st claim ends the card: monthIsBuy goes back to 0, so a later click offers
				// a purchase again. Example: count 30, claim, count 31, card closed, and the label
				// stays on the claimed text until monthIsReward is cleared.
				if (playerConfig.monthRewardCount == 31)
				{
					playerConfig.monthIsBuy = 0;
					CInstance<DataManager>.GetInstance().SaveUser("monthisBuy",playerConfig.monthIsBuy);
				}
				monthCardConfig(go);
				
			}
			return;		
		}
		
        monthCardButton = go;
        if (playerConfig.monthIsBuy == 0)
        {
            // Not bought: opens a confirm dialog like the gifts do, with costRMB set and
            // monthCard_Dialog as the callback.
            float cost = CInstance<DataManager>.GetInstance().read.GetShopByID(monthgift).costCount;
            JsonData jd = new JsonData();
            jd["Data"] = "是否消费" + cost / 100 + "人民币购买购买月卡礼包？";
            jd["ShopId"] = monthgift;
            jd["PayCode"] = CInstance<DataManager>.GetInstance().read.GetShopByID(monthgift).payCode;
            jd["ltPayCode"] = CInstance<DataManager>.GetInstance().read.GetShopByID(monthgift).ltPayCode;
            jd["dxPayCode"] = CInstance<DataManager>.GetInstance().read.GetShopByID(monthgift).dxPayCode;
            jd["mgPayCode"] = CInstance<DataManager>.GetInstance().read.GetShopByID(monthgift).mgPayCode;
            jd["ydPayCode"] = CInstance<DataManager>.GetInstance().read.GetShopByID(monthgift).ydPayCode;
            jd["activeTag"] = "monthCard";
            costRMB = cost;
            CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateDiaglg3, jd, monthCard_Dialog);
        }
        else
        {
            // Claim path, the same as in the direct branch above.
            playerConfig.monthIsReward = 1;
            playerConfig.monthRewardCount = playerConfig.monthRewardCount + 1;

            MoutigUpCostValue costValue = CInstance<DataManager>.GetInstance().read.GetShopByID(monthgift).ShopItem[0];
            UIMainMenu mainMenu = CInstance<GameManager>.GetInstance()._panelMain.GetComponentInChildren<UIMainMenu>();
			if (costValue.costID == 10001)
            {
				mainMenu.setAddMoney(costValue.costCount, "月卡");
            }
            else if (costValue.costID == 10003)
            {
				mainMenu.setAddGold(costValue.costCount, "月卡");
            }
            CInstance<DataManager>.GetInstance().SaveUser("monthIsReward", playerConfig.monthIsReward);
            CInstance<DataManager>.GetInstance().SaveUser("monthRewardCount", playerConfig.monthRewardCount);
            if (playerConfig.monthRewardCount == 31)
            {
                playerConfig.monthIsBuy = 0;
                CInstance<DataManager>.GetInstance().SaveUser("monthisBuy", playerConfig.monthIsBuy);
            }
            monthCardConfig(go);

        }
    }

    /*  func:根据当前的购买状态，配置月卡的表现
     */
    void monthCardConfig(GameObject go)
    {
        
        // Four display states: not bought and unclaimed shows the title and a buy label; not
        // bought but claimed disables the button; bought shows the days left as 31 minus claims,
        // plus either a claim label or a disabled claimed label.
        UILabel label   = go.transform.Find("Lab1").GetComponent<UILabel>();
        GameObject surplus = transform.Find("pic_bg/pci_show/pic_month/pic_surplus").gameObject;
        GameObject title = transform.Find("pic_bg/pci_show/pic_month/pic_title").gameObject;
        if (playerConfig.monthIsBuy == 0)
        {
            if (playerConfig.monthIsReward == 0)
            {
                title.SetActive(true);
                surplus.SetActive(false);
                label.text = "购  买";
                
            }
            else
            {
                label.text = "已领取";
                // The button is only disabled here and is never enabled again, so a disabled state
                // lasts while this panel instance exists.
                go.GetComponent<UIButton>().isEnabled = false;
            }
        }
        else
        {
            title.SetActive(false);
            surplus.SetActive(true);
            // Example: after 10 claims the day label reads 21.
            surplus.transform.Find("Lab_day").GetComponent<UILabel>().text =  (31-playerConfig.monthRewardCount)+"";
            if (playerConfig.monthIsReward == 1)
            {
                label.text = "已领取";
                go.GetComponent<UIButton>().isEnabled = false;
            }
            else
            {
                label.text = "领  取";
            }
        }
    }

    private void CloseUI(GameObject GO)
    {
        Close();
        // With game mode 2, the gift1_window prefab is added under _panelSecond and isGuideYueKa
        // is saved as 1. Any other mode opens the change-name prompt and leaves the flag at 0, so
        // this check runs again on later closes.
        if (CInstance<DataManager>.GetInstance().playerData.isGuideYueKa == 0)
        {
            //月卡引导
            int gameMode = -1;
            gameMode = CInstance<GameManager>.GetInstance().GetGameMode();
            if (gameMode != 2)
            {
                UIMainMenu mainMenu = CInstance<GameManager>.GetInstance().uiMain.GetComponentInChildren<UIMainMenu>();
                mainMenu.OpenChangName();
            }
            else
            {
                GameObject giftWindow = Resources.Load("Prefabs/UI/gift1_window") as GameObject;
                NGUITools.AddChild(CInstance<GameManager>._instance._panelSecond, giftWindow);
                CInstance<DataManager>.GetInstance().playerData.isGuideYueKa = 1;
                CInstance<DataManager>.GetInstance().	SaveUser("isGuideYueKa",CInstance<DataManager>.GetInstance().playerData.isGuideYueKa);
            }
        }
    }
}
