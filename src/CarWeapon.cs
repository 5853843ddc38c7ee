/*
 * Builds the car port's weapon list and handles selecting, unlocking, equipping and strengthening
 * those weapons. Start creates one toggle per shown mounting in toggle group 77. Each toggle
 * stores its mounting key as user data and shows its level as a five-step star slider. Choosing a
 * toggle runs ItemTogChange, which sets currentTog and selectMountigID; the unlock, equip,
 * strengthen and full-level handlers then act on those two fields, so a selection must come first.
 * Level changes are written to weaponList and the weaponDict JSON, and also to carDict when the
 * weapon is the equipped one.
 */
using UnityEngine;
using LitJson;

public class CarWeapon : UIBase {
    private UIGrid UIGrid_Weapon;
    private CarPort carPort;
    private UIMainMenu menu;
    /// <summary>
    /// Mounting key of the selected toggle, parsed from its user data in ItemTogChange; it stays 0
    /// until a toggle is chosen.
    /// </summary>
    private int selectMountigID;
    private UIToggle currentTog;
    /// <summary>
    /// Currency ID and amount for the next strengthen step, filled by SetFrameInfo from the cost
    /// table and spent by Strengthen_Button.
    /// </summary>
    private int costItemID;
    private int costItemCount;
    /// <summary>
    /// EffectGo holds the last effect created for a strengthen or full-level purchase; parryGo is
    /// shown while that effect plays and hidden again by StopEffect.
    /// </summary>
    private GameObject EffectGo, parryGo;

	// Use this for initialization
	void Start () {
        // Both panels must already hold a CarPort and a UIMainMenu when Start runs, because every
        // later handler uses carPort or menu.
        carPort = GameManager.GetInstance()._panelSecond.GetComponentInChildren<CarPort>();
        menu = GameManager.GetInstance()._panelMain.GetComponentInChildren<UIMainMenu>();
        parryGo = transform.Find("BOTFrame/MainFrame/Scroll View_CarWeapon/Parry").gameObject;
        parryGo.SetActive(false);
        UIGrid_Weapon = transform.Find("BOTFrame/MainFrame/Scroll View_CarWeapon/Btn_Jiguanqiang").GetComponent<UIGrid>();
        UIEventListener.Get(transform.parent.FindChild("InfoFrame/Btn_full").gameObject).onClick = ClickFullLevel;
        UIButton StrengthenBtn = carPort.InfoFrame.transform.Find("Btn_Strengthen").GetComponent<UIButton>();
        // The Strengthen button sits on carPort's shared InfoFrame, so Strengthen_Button returns
        // early unless carPort.portFrameName equals this object's name.
        EventDelegate.Add(StrengthenBtn.onClick, Strengthen_Button);
        UIButton StrengthenCloseBtn = carPort.transform.Find("CarStrengthen/Pic_StrengthenFrame/Btn_Fanhui").GetComponent<UIButton>();
        UIEventListener.Get(StrengthenCloseBtn.gameObject).onClick = Strengthen_Close;
        // Car returned by GetCarByState; its weapon ID decides which owned item starts with the
        // Equip marker.
        CarData data = DataManager.GetInstance().GetCarByState();
        Object Prefab_Weapon = Resources.Load("Prefabs/UI/Item_Carport");
        foreach (var item in DataManager.GetInstance().read.MountingDict) {
            // Only mountings of types 71, 72 and 73 with isShow equal to 1 get a list item.
            if (item.Value.type == 71 || item.Value.type == 72 || item.Value.type == 73) {
                if (item.Value.isShow == 1) {
                    GameObject MountigItem = Instantiate(Prefab_Weapon) as GameObject;
                    UIToggle tog = MountigItem.GetComponent<UIToggle>();
                    EventDelegate.Add(tog.onChange, ItemTogChange);
                    tog.group = 77;
                    UIGrid_Weapon.AddChild(MountigItem.transform);
                    UISlider SliderStar = tog.transform.Find("Slid_Star").GetComponent<UISlider>();
                    SliderStar.value = item.Value.star / 5.0f;
                    MountigItem.transform.localScale = new Vector3(1f, 1f, 1f);
                    tog.SetUserData(item.Key);
                    tog.transform.Find("Lab_Name").GetComponent<UILabel>().text = item.Value.name;
                    UISprite pic = MountigItem.transform.Find("Pic_Item").GetComponent<UISprite>();
                    pic.spriteName = item.Value.img;
                    // An item whose key is found in weaponList is owned. It shows UnEquip and
                    // hides Equip and UnLock, and the car's current weapon switches to Equip.
                    // Items not found keep the prefab's default markers.
                    for (int i = 0; i < DataManager.GetInstance().weaponList.Count; i++) {
                        if (DataManager.GetInstance().weaponList[i].ID == item.Key) {
                            MountigItem.transform.Find("Pic_Btn_UnEquip").gameObject.SetActive(true);
                            MountigItem.transform.Find("Pic_Btn_Equip").gameObject.SetActive(false);
                            MountigItem.transform.Find("Pic_Btn_UnLock").gameObject.SetActive(false);
                            SliderStar.value = DataManager.GetInstance().weaponList[i].lv / 5.0f;
                            if (item.Key == data.Weapon.ID) {
                                MountigItem.transform.Find("Pic_Btn_UnEquip").gameObject.SetActive(false);
                                MountigItem.transform.Find("Pic_Btn_Equip").gameObject.SetActive(true);
                            }
                        }
                    }
                }
            }
        }
	}
    public void ClickFullLevel(GameObject button) {
        Debug.Log("ClickFull");
        // PayOK runs only from the success callback of product 300004. The failure callback is
        // null, so a failed purchase changes nothing.
        GameManager.GetInstance().BuyByProductId(300004, delegate()
        {
            PayOK();
        }, null);
    }
    /// <summary>
    /// Same sequence as Strengthen_Button, but with no currency charge; it sets the level straight
    /// to 5. The slider then reads 1.0, so SetFrameInfo hides the strengthen controls.
    /// </summary>
    void PayOK() {
        carPort.InfoFrame.transform.Find("Btn_Strengthen").GetComponent<UIButton>().isEnabled = false;
        carPort.SetEnable(false);
        parryGo.SetActive(true);
        // A new effect is made only when InfoFrame has no child of this name. Otherwise EffectGo
        // keeps its earlier reference for StopEffect.
        if (carPort.InfoFrame.transform.Find("effect_qianghua") == null) {
            EffectGo = LsTools.AddChild(carPort.InfoFrame, "Effect/UIEffect/effect_qianghua");
            EffectGo.transform.localPosition = new Vector3(0f, 60f);
            EffectGo.GetComponentInChildren<AudioSource>().volume = DataManager.GetInstance().playerData.musicValue;
        }
        // The Strengthen button and carPort stay disabled until StopEffect runs 1.3 seconds later,
        // so repeated taps cannot start overlapping upgrades.
        Invoke("StopEffect", 1.3f);
        int weaponIndex = 0;
        // If no weaponList entry matches selectMountigID, no level changes, but weaponDict.json is
        // still rewritten below.
        for (int i = 0; i < DataManager.GetInstance().weaponList.Count; i++) {
            if (DataManager.GetInstance().weaponList[i].ID == selectMountigID) {
                weaponIndex = i;
                DataManager.GetInstance().weaponList[i].lv = 5;
                UISlider SliderStar = currentTog.transform.Find("Slid_Star").GetComponent<UISlider>();
                SliderStar.value = DataManager.GetInstance().weaponList[i].lv / 5.0f;
                DataManager.GetInstance().weaponData["weaponDict"][weaponIndex]["lv"] = DataManager.GetInstance().weaponList[i].lv;
                CarData data = DataManager.GetInstance().SeleteCar;
                if (selectMountigID == data.Weapon.ID) {
                    data.Weapon.lv = DataManager.GetInstance().weaponList[i].lv;
                    // data.index is 1-based, so index 1 maps to the first carDict entry.
                    DataManager.GetInstance().carData["carDict"][data.index - 1]["weapon"]["lv"] = data.Weapon.lv;
                    LsTools.WriteFile("carDict.json", DataManager.GetInstance().carData);
                }
                break;
            }
        }
        SetFrameInfo(currentTog);
        LsTools.WriteFile("weaponDict.json", DataManager.GetInstance().weaponData);
    }
    void Strengthen_Close(GameObject go) {
        carPort.transform.Find("CarStrengthen").gameObject.SetActive(false);
    }
    /// <summary>
    /// Makes the selected weapon the current car's weapon, using its owned level from
    /// GetWeaponByID. The change is saved through SaveCarDict, and then only the selected toggle is
    /// marked Equip.
    /// </summary>
    void Equip_Button(GameObject go) {
        CarData data = DataManager.GetInstance().GetCarByState();
        data.Weapon.ID = selectMountigID;
        data.Weapon.lv = DataManager.GetInstance().GetWeaponByID(selectMountigID).lv;
        Debug.Log(DataManager.GetInstance().carData["carDict"][data.index - 1]["weapon"].ToJson());
        DataManager.GetInstance().carData["carDict"][data.index - 1]["weapon"]["id"] = selectMountigID;
        DataManager.GetInstance().carData["carDict"][data.index - 1]["weapon"]["lv"] = data.Weapon.lv;
        DataManager.GetInstance().SaveCarDict();
        changeMountig(null);
    }
    /// <summary>
    /// The data argument is not read. All Equip markers are cleared first, so afterward only
    /// currentTog shows Equip.
    /// </summary>
    void changeMountig(JsonData data) {
        print("---");
        AllTogSetActiveFalse();
        SetItemEquip(currentTog);
    }
    void Strengthen_Button() {
        // Returns while this frame is inactive, because the shared Strengthen button also fires
        // when another frame is showing.
        if (!gameObject.activeSelf){
            Debug.Log("active  false");
            return;
        }
        // Analytics event named with the selected car and mounting names; it is sent before the
        // frame check and before the charge.
        DCEvent.onEvent("strengthen", DataManager.GetInstance().read.GetCarSeverDataByID(DataManager.GetInstance().SeleteCar.CarId).name + " " + DataManager.GetInstance().read.GetMountingById(selectMountigID).name);
        if (carPort.portFrameName != this.name) {
            return;
        }
        // The cost is passed as a negative amount. A true result from setAddMoney or setAddGold
        // ends the method before any level change. Cost IDs other than 10001 and 10003 charge
        // nothing.
        if (costItemID == 10001) {
            if (menu.setAddMoney(-costItemCount,"强化："+DataManager.GetInstance().read.GetCarSeverDataByID(DataManager.GetInstance().SeleteCar.CarId).name+" "+DataManager.GetInstance().read.GetMountingById(selectMountigID).name)) {
                return;
            }
        } else if (costItemID == 10003) {
            if (menu.setAddGold(-costItemCount, "强化：" + DataManager.GetInstance().read.GetCarSeverDataByID(DataManager.GetInstance().SeleteCar.CarId).name + " " + DataManager.GetInstance().read.GetMountingById(selectMountigID).name)) {
                return;
            }
        }
        carPort.InfoFrame.transform.Find("Btn_Strengthen").GetComponent<UIButton>().isEnabled = false;
        carPort.SetEnable(false);
        parryGo.SetActive(true);
        if (carPort.InfoFrame.transform.Find("effect_qianghua") == null) {
            EffectGo = LsTools.AddChild(carPort.InfoFrame, "Effect/UIEffect/effect_qianghua");
            EffectGo.transform.localPosition = new Vector3(0f, 60f);
            EffectGo.GetComponentInChildren<AudioSource>().volume = DataManager.GetInstance().playerData.musicValue;
        }
        Invoke("StopEffect", 1.3f);
        // weaponIndex is taken from the weaponList position and used to index weaponDict in the saved
        // JSON, so both lists must keep the same order and length.
        int weaponIndex = 0;
        for (int i = 0; i < DataManager.GetInstance().weaponList.Count; i++) {
            if (DataManager.GetInstance().weaponList[i].ID == selectMountigID) {
                weaponIndex = i;
                // No cap is applied here. The limit comes from SetFrameInfo hiding this button
                // once the slider reaches 1. For example, level 2 becomes 3 and the slider reads
                // 0.6.
                DataManager.GetInstance().weaponList[i].lv += 1;
                UISlider SliderStar = currentTog.transform.Find("Slid_Star").GetComponent<UISlider>();
                SliderStar.value = DataManager.GetInstance().weaponList[i].lv / 5.0f;
                DataManager.GetInstance().weaponData["weaponDict"][weaponIndex]["lv"] = DataManager.GetInstance().weaponList[i].lv;
                CarData data = DataManager.GetInstance().SeleteCar;
                if (selectMountigID == data.Weapon.ID) {
                    data.Weapon.lv = DataManager.GetInstance().weaponList[i].lv;
                    DataManager.GetInstance().carData["carDict"][data.index - 1]["weapon"]["lv"] = data.Weapon.lv;
                    LsTools.WriteFile("carDict.json", DataManager.GetInstance().carData);
                }
                break;
            }
        }
        // Refreshes the panel from the new slider value, so the next cost shown is for the
        // following level.
        SetFrameInfo(currentTog);
        LsTools.WriteFile("weaponDict.json", DataManager.GetInstance().weaponData);
    }

    /// <summary>
    /// Ends the effect started by a strengthen or full-level purchase and gives back the input that
    /// was blocked during it.
    /// </summary>
    void StopEffect() {
        Destroy(EffectGo);
        carPort.InfoFrame.transform.Find("Btn_Strengthen").GetComponent<UIButton>().isEnabled = true;
        carPort.SetEnable(true);
        parryGo.SetActive(false);
    }
    /// <summary>
    /// onChange fires both for the toggle turned off and the one turned on in group 77; only the
    /// one whose value is true updates the selection and the menu's weapon.
    /// </summary>
    void ItemTogChange() {
        print("sdfdf");
        UIToggle currTog = UIToggle.current;
        if (currTog.value) {
            currentTog = currTog;
            selectMountigID = int.Parse(currentTog.GetUserData());
            SetFrameInfo(currentTog);
            menu.ChangeWeapon(selectMountigID);
        }
    }
    /// <summary>
    /// Turns off the active toggle of group 77, then resyncs the markers so only the current car's
    /// weapon shows Equip.
    /// </summary>
    public void AllUItoggleSetFalse() {
        if (UIToggle.GetActiveToggle(77) != null) {
            UIToggle.GetActiveToggle(77).Set(false);
        }
        // Looked up again here instead of using the field, so the method also works if it is
        // called before Start.
        UIGrid UIGrid_Weapon = transform.Find("BOTFrame/MainFrame/Scroll View_CarWeapon/Btn_Jiguanqiang").GetComponent<UIGrid>();
        for (int i = 0; i < UIGrid_Weapon.GetChildList().Count; i++) {
            // An item currently showing as equipped is reset to unequipped; then it is marked
            // equipped if it is the current car's weapon.
            if (UIGrid_Weapon.GetChild(i).transform.Find("Pic_Btn_Equip").gameObject.activeSelf) {
                UIGrid_Weapon.GetChild(i).transform.Find("Pic_Btn_Equip").gameObject.SetActive(false);
                UIGrid_Weapon.GetChild(i).transform.Find("Pic_Btn_UnEquip").gameObject.SetActive(true);
            }
            {
                UIToggle itemTog = UIGrid_Weapon.GetChild(i).GetComponent<UIToggle>();
                int itemid = int.Parse(itemTog.GetUserData());
                if (itemid == DataManager.GetInstance().GetCarByState().Weapon.ID) {
                    UIGrid_Weapon.GetChild(i).transform.Find("Pic_Btn_Equip").gameObject.SetActive(true);
                    UIGrid_Weapon.GetChild(i).transform.Find("Pic_Btn_UnEquip").gameObject.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Runs after the weapon has been added to the owned list. Once UnLock is hidden, SetFrameInfo
    /// takes the owned branch, and the weapon is then equipped.
    /// </summary>
    void receiveUnlock(JsonData data) {
        print("fdf");
        currentTog.transform.Find("Pic_Btn_UnLock").gameObject.SetActive(false);
        currentTog.transform.Find("Pic_Btn_UnEquip").gameObject.SetActive(true);
        // The slider still shows the table's star value; the new weapon's level decides its cost.
        currentTog.transform.Find("Slid_Star").GetComponent<UISlider>().value = DataManager.GetInstance().GetWeaponByID(selectMountigID).lv / 5.0f;
        SetFrameInfo(currentTog);
        Equip_Button(null);
    }
    /// <summary>
    /// Clears every Equip marker in the grid, turning those items back to UnEquip; the caller marks
    /// the new one afterward.
    /// </summary>
    void AllTogSetActiveFalse() {
        UIGrid UIGrid_Weapon = transform.Find("BOTFrame/MainFrame/Scroll View_CarWeapon/Btn_Jiguanqiang").GetComponent<UIGrid>();
        for (int i = 0; i < UIGrid_Weapon.GetChildList().Count; i++) {
            if (UIGrid_Weapon.GetChild(i).transform.Find("Pic_Btn_Equip").gameObject.activeSelf) {
                UIGrid_Weapon.GetChild(i).transform.Find("Pic_Btn_Equip").gameObject.SetActive(false);
                UIGrid_Weapon.GetChild(i).transform.Find("Pic_Btn_UnEquip").gameObject.SetActive(true);
            }
        }
    }
    void SetItemEquip(UIToggle tog) {
        tog.transform.Find("Pic_Btn_UnEquip").gameObject.SetActive(false);
        tog.transform.Find("Pic_Btn_Equip").gameObject.SetActive(true);
    }
    /// <summary>
    /// Whether the UnLock marker is visible decides the branch: a locked item shows the unlock
    /// frame, and an owned one fills and shows the info panel.
    /// </summary>
    void SetFrameInfo(UIToggle tog) {
        print("fdf");
        int id = int.Parse(tog.GetUserData());
        Mountig mountig = DataManager.GetInstance().read.GetMountingById(id);
        print(mountig.name);
        if (tog.transform.Find("Pic_Btn_UnLock").gameObject.activeSelf) {
            int gameMode = -1;
            gameMode = GameManager.GetInstance().GetGameMode();
            Debug.Log("game mode   " + gameMode);
            // For this one mounting in game mode 2, the unlock frame is shown and a purchase
            // dialog for product 300009 is also opened.
            if (mountig.name == "炼狱火炮" && gameMode == 2) {
                carPort.InfoFrame.SetActive(false);
                carPort.transform.Find("UnLockFrame").gameObject.SetActive(true);
                carPort.UnLockFrame(mountig.buyType, callBackComplete, mountig.buyText);

                // On a successful purchase the weapon is added with no currency charge, and the
                // flow finishes the same way callBackComplete does.
                GameManager.GetInstance().BuyByProductIdDialog(300009, delegate()
                {
                    DataManager.GetInstance().AddWeaponByWeaponID(selectMountigID);
                    carPort.transform.Find("UnLockFrame").gameObject.SetActive(false);
                    receiveUnlock(null);
                }, null);
            } else {
                carPort.InfoFrame.SetActive(false);
                carPort.transform.Find("UnLockFrame").gameObject.SetActive(true);
                carPort.UnLockFrame(mountig.buyType, callBackComplete, mountig.buyText);
            }
        } else {
            carPort.InfoFrame.SetActive(true);
            carPort.transform.Find("UnLockFrame").gameObject.SetActive(false);
            // Selecting an owned weapon equips it right away, before its details are shown.
            Equip_Button(null);
            GameObject infoFrame = carPort.InfoFrame;
            infoFrame.transform.Find("Lab_NameFrame/Lab_Name").GetComponent<UILabel>().text = mountig.name;
            infoFrame.transform.Find("Lab_FeatureFrame").GetComponent<UILabel>().text = mountig.AttName;

            infoFrame.transform.Find("Lab_FeatureFrame/Slid_Feature/Lab_FeatureNum").GetComponent<UILabel>().text = mountig.AttValue.ToString();
            float star = tog.transform.Find("Slid_Star").GetComponent<UISlider>().value;
            infoFrame.transform.Find("icon").GetComponent<UISlider>().value = star;
            infoFrame.transform.Find("icon").GetComponent<UISprite>().spriteName = mountig.img;
            infoFrame.transform.Find("explain").GetComponent<UILabel>().text = mountig.describe;
            infoFrame.transform.Find("name").GetComponent<UILabel>().text = mountig.name;
            // A slider value of 1 means level 5. The strengthen button and cost are hidden, and
            // the full-level button's collider is turned off so it cannot be bought again.
            if (star >= 1) {
                carPort.InfoFrame.transform.Find("Btn_Strengthen").gameObject.SetActive(false);
                carPort.InfoFrame.transform.Find("money").gameObject.SetActive(false);
                carPort.InfoFrame.transform.Find("Lab_Title").gameObject.SetActive(true);
                transform.parent.FindChild("InfoFrame/Btn_full").GetComponent<BoxCollider>().enabled = false;

            } else {
                carPort.InfoFrame.transform.Find("Btn_Strengthen").gameObject.SetActive(true);
                carPort.InfoFrame.transform.Find("money").gameObject.SetActive(true);
                carPort.InfoFrame.transform.Find("Lab_Title").gameObject.SetActive(false);
                transform.parent.FindChild("InfoFrame/Btn_full").GetComponent<BoxCollider>().enabled = true;
                UILabel costnumlabel = carPort.InfoFrame.transform.Find("money/Lab_number").GetComponent<UILabel>();
                UISprite sprite_strengthen_costIcon = carPort.InfoFrame.transform.Find("money").GetComponent<UISprite>();
                MoutigUpCost cose = DataManager.GetInstance().read.GetMoutigCostByID(id);
                // The star slider stores level / 5, so star * 5 turns it back into the current
                // level and indexes the cost of the next step; a star of 0.6 (level 3) reads
                // CostValue[3].
                MoutigUpCostValue costvalue = cose.CostValue[(int)(star * 5)];
                costnumlabel.text = costvalue.costCount.ToString();
                costItemID = costvalue.costID;
                costItemCount = costvalue.costCount;
                // Only cost IDs 10001 and 10003 change the icon; any other ID keeps the previous
                // sprite.
                if (costvalue.costID == 10001) {
                    sprite_strengthen_costIcon.spriteName = "BattleFinishUI_Dollar";
                } else if (costvalue.costID == 10003) {
                    sprite_strengthen_costIcon.spriteName = "BattleFinshUI_Gold";
                }
            }
        }
    }
    /// <summary>
    /// Charges the selected mounting's buy price: buyType 2 uses money, buyType 3 uses gold, and
    /// other types charge nothing. A true result from the charge ends the method without unlocking.
    /// </summary>
    void callBackComplete(int id) {
        Mountig mountig = DataManager.GetInstance().read.GetMountingById(selectMountigID);
        if (mountig.buyType == 2) {
            if (menu.setAddMoney(-mountig.buy, string.Empty)) {
                return;
            }
        } else if (mountig.buyType == 3) {
            if (menu.setAddGold(-mountig.buy, string.Empty)) {
                return;
            }
        }
        DataManager.GetInstance().AddWeaponByWeaponID(selectMountigID);
        carPort.transform.Find("UnLockFrame").gameObject.SetActive(false);
        receiveUnlock(null);
    }
}
