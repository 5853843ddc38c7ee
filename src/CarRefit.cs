/*
 * Lists the selected car's mountings as grouped toggles and lets the player raise a mounting's
 * level, either one step for a currency cost or straight to the top level through a product
 * purchase. Turning a toggle on records the toggle and its mounting ID in shared fields, and
 * SetFrameInfo fills the info frame and caches the cost of the next level. Strengthen_Button and
 * PayOK then change the level, refresh the star slider, the frame and the car value, write the
 * level into the car JSON and save it. They also lock the buttons until StopEffect runs 1.3
 * seconds later. Start must run before any handler, since it finds the panels they all use.
 */
using UnityEngine;

public class CarRefit : UIBase {

	private CarPort carPort;

	private UIMainMenu menu;
	/// <summary>
	/// ID of the mounting on the last toggle turned on; it stays 0 until a toggle turns on, and the
	/// upgrade handlers look the mounting up by it.
	/// </summary>
	private int selectMountigID = 0;
	private UIToggle currentTog;

	/// <summary>
	/// Cost item and amount for the next level of the shown mounting, set by SetFrameInfo and read
	/// by Strengthen_Button; showing a maxed mounting leaves both unchanged.
	/// </summary>
	private int costItemID = 0;
	private int costItemCount = 0;
	/// <summary>
	/// Effect instance made by an upgrade; StopEffect destroys whatever this holds.
	/// </summary>
	private GameObject EffectGo;

	/// <summary>
	/// Overlay shown while an upgrade effect plays and hidden again by StopEffect.
	/// </summary>
	private GameObject parryGo;

	private CarPortBotton carPortButton;

	void Start(){
		carPort = CInstance<GameManager>.GetInstance()._panelSecond.GetComponentInChildren<CarPort>();
		menu = CInstance<GameManager>.GetInstance()._panelMain.GetComponentInChildren<UIMainMenu>();
		carPortButton = transform.parent.FindChild("Carport").GetComponent<CarPortBotton>();
		parryGo = transform.Find ("BOTFrame/MainFrame/Scroll View_CarRefit/Parry").gameObject;
		parryGo.SetActive(false);


		UIButton btn_Strengthen = carPort.InfoFrame.transform.Find("Btn_Strengthen").GetComponent<UIButton>();
		UIEventListener.Get(btn_Strengthen.gameObject).onClick = Strengthen_Button;


		UIButton btn_back = carPort.transform.Find("CarStrengthen/Pic_StrengthenFrame/Btn_Fanhui").GetComponent<UIButton>();
		UIEventListener.Get(btn_back.gameObject).onClick = Strengthen_Close;

		UIEventListener.Get(transform.parent.FindChild("InfoFrame/Btn_full").gameObject).onClick = ClickFullLevel;

		SetRefitConfig();
	}

	public void SetRefitConfig(){
		UIGrid root = transform.Find("BOTFrame/MainFrame/Scroll View_CarRefit/Btn_Yinqing").GetComponent<UIGrid>();
		// Clearing the grid first lets this method be called again to rebuild the list without
		// duplicate items.
		root.transform.DestroyChildren();

		CarData seleteCar = CInstance<DataManager>.GetInstance().SeleteCar;
		
		var btnMounting = Resources.Load("Prefabs/UI/Item_Carport");
		for (int i = 0; i < seleteCar.moutingList.Count ; i++) {
			
			var ItemGo = Instantiate(btnMounting) as GameObject;
			UIToggle tog = ItemGo.GetComponent<UIToggle>();
			EventDelegate.Add(tog.onChange, ItemTogChange);
			// All items share one toggle group, so turning one on turns the others off, and
			// AllUItoggleSetFalse finds the active one by the same group number.
			tog.group = 66;
			
			root.AddChild(ItemGo.transform);
			Mountig mountingData = CInstance<DataManager>.GetInstance().read.GetMountingById(seleteCar.moutingList[i].ID);
			UISprite icon = ItemGo.transform.Find("Pic_Item").GetComponent<UISprite>();
			icon.spriteName = mountingData.img;
			UISlider slide = tog.transform.Find("Slid_Star").GetComponent<UISlider>();
			// Levels map to the slider in fifths: level 3 gives 0.6, and level 5 fills it to 1,
			// which SetFrameInfo treats as maxed.
			slide.value = seleteCar.moutingList[i].lv/5f;
			ItemGo.transform.localScale = new Vector3(1,1,1);
			// The mounting ID stored here is parsed back with int.Parse in ItemTogChange and
			// SetFrameInfo.
			tog.SetUserData(seleteCar.moutingList[i].ID);
			
			tog.transform.Find("Lab_Name").GetComponent<UILabel>().text = mountingData.name;

			ItemGo.transform.Find("Pic_Btn_UnEquip").gameObject.SetActive(false);
			ItemGo.transform.Find("Pic_Btn_Equip").gameObject.SetActive(true);
			ItemGo.transform.Find("Pic_Btn_UnLock").gameObject.SetActive(false);
		}
	}


	void Strengthen_Close(GameObject go){
		carPort.transform.Find("CarStrengthen").gameObject.SetActive(false);
	}

	public void AllUItoggleSetFalse(){
		if (UIToggle.GetActiveToggle(66) != null) {
			UIToggle.GetActiveToggle(66).Set(false);
		}
	}

	//全满
	public void ClickFullLevel(GameObject button){
		print ("ClickFull");
		// The level changes only in the success callback; no failure callback is passed.
		CInstance<GameManager>.GetInstance().BuyByProductId(300004,()=>{
			PayOK();
		}, null);
	}
	void PayOK(){
		carPort.InfoFrame.transform.Find("Btn_full").GetComponent<UIButton>().isEnabled = false;
		carPort.SetEnable(false);
		parryGo.SetActive(true);
		if (carPort.InfoFrame.transform.Find("effect_qianghua") == null) {
			EffectGo = LsTools.AddChild (carPort.InfoFrame, "Effect/UIEffect/effect_qianghua");
			EffectGo.transform.localPosition = new Vector3(0,60f);
			EffectGo.GetComponentInChildren<AudioSource>().volume = CInstance<DataManager>.GetInstance().playerData.musicValue;
		}
		// After 1.3 seconds StopEffect re-enables the strengthen button and the car port, but the
		// full-level button disabled above stays disabled.
		Invoke("StopEffect",1.3f);

		CarData seleteCar = CInstance<DataManager>.GetInstance().SeleteCar;
		MoutingBase seMouting = seleteCar.CarMoutingByID (selectMountigID);
		// Jumps straight to level 5, the value that fills the slider, instead of adding one.
		seMouting.lv = 5;
		UISlider slide = currentTog.transform.Find("Slid_Star").GetComponent<UISlider>();
		slide.value = seMouting.lv/5f;
		SetFrameInfo(currentTog);
		menu.showCarValue(seleteCar);
		
		// The car JSON is indexed by the car's 1-based index minus one and keyed by mounting name,
		// so a car with index 2 writes to entry 1; the whole carData object is then passed to
		// WriteFile.
		CInstance<DataManager>.GetInstance().carData["carDict"][seleteCar.index -1][seMouting.name]["lv"] = seMouting.lv;
		
		LsTools.WriteFile("carDict.json", CInstance<DataManager>.GetInstance().carData);
	}
	
	void Strengthen_Button(GameObject go){
		print ("强化");

		DCEvent.onEvent("refit",CInstance<DataManager>.GetInstance().read.GetCarSeverDataByID(CInstance<DataManager>.GetInstance().SeleteCar.CarId).name+"  "+CInstance<DataManager>.GetInstance().read.GetMountingById(CInstance<DataManager>.GetInstance().SeleteCar.CarMoutingByID(selectMountigID).ID).name);

		// The analytics event above is sent even when this check returns early; only the frame
		// whose name matches portFrameName goes on to charge.
		if (carPort.portFrameName != this.name) {
			return;
		}
		// Only cost IDs 10001 (money) and 10003 (gold) are charged; a true result from setAddMoney
		// or setAddGold stops the upgrade with no level change.
		if (costItemID == 10001) {
			if(menu.setAddMoney(-costItemCount,"改装："+CInstance<DataManager>.GetInstance().read.GetCarSeverDataByID(CInstance<DataManager>.GetInstance().SeleteCar.CarId).name+"  "+CInstance<DataManager>.GetInstance().read.GetMountingById(CInstance<DataManager>.GetInstance().SeleteCar.CarMoutingByID(selectMountigID).ID).name)){
				return ;
			}
		} else if (costItemID == 10003) {
			if (menu.setAddGold(-costItemCount,"改装："+CInstance<DataManager>.GetInstance().read.GetCarSeverDataByID(CInstance<DataManager>.GetInstance().SeleteCar.CarId).name+"  "+CInstance<DataManager>.GetInstance().read.GetMountingById(CInstance<DataManager>.GetInstance().SeleteCar.CarMoutingByID(selectMountigID).ID).name)) {
				return;
			}
		}

		// These stay disabled, and the overlay stays shown, until StopEffect runs.
		carPort.InfoFrame.transform.Find("Btn_Strengthen").GetComponent<UIButton>().isEnabled = false;
		carPort.SetEnable(false);
		parryGo.SetActive(true);
		if (carPort.InfoFrame.transform.Find("effect_qianghua") == null) {
			EffectGo = LsTools.AddChild (carPort.InfoFrame, "Effect/UIEffect/effect_qianghua");
			EffectGo.transform.localPosition = new Vector3(0,60f);
			EffectGo.GetComponentInChildren<AudioSource>().volume = CInstance<DataManager>.GetInstance().playerData.musicValue;
		}
		Invoke("StopEffect",1.3f);

		CarData seleteCar = CInstance<DataManager>.GetInstance().SeleteCar;
		MoutingBase seMouting = seleteCar.CarMoutingByID (selectMountigID);
		// Raises the level by one; from level 4 (slider 0.8) this reaches level 5 (slider 1), so
		// the SetFrameInfo call below hides the strengthen button and cost.
		seMouting.lv++;
		UISlider slide = currentTog.transform.Find("Slid_Star").GetComponent<UISlider>();
		slide.value = seMouting.lv/5f;
		SetFrameInfo(currentTog);
		menu.showCarValue(seleteCar);

		CInstance<DataManager>.GetInstance().carData["carDict"][seleteCar.index -1][seMouting.name]["lv"] = seMouting.lv;

		LsTools.WriteFile("carDict.json", CInstance<DataManager>.GetInstance().carData);
	}

	void StopEffect (){
		GameObject.Destroy(EffectGo);
		carPort.InfoFrame.transform.Find("Btn_Strengthen").GetComponent<UIButton>().isEnabled = true;
		carPort.SetEnable(true);
		parryGo.SetActive(false);
	}



	void ItemTogChange(){
		UIToggle currTog = UIToggle.current;

		// onChange also fires for the item turning off in the group; only the item turning on
		// updates the frame and the selection.
		if (currTog.value) {
			carPort.InfoFrame.SetActive(true);
			currentTog = currTog;
			SetFrameInfo(currentTog);
			// SetFrameInfo runs before this assignment, but it parses the ID from the toggle
			// itself, so the order does not change what it shows.
			selectMountigID = int.Parse(currentTog.GetUserData());
		}
	}

	//摁键则设置信息
	void SetFrameInfo(UIToggle tog){
		int id = int.Parse(tog.GetUserData());
		Mountig mountingData = CInstance<DataManager>.GetInstance().read.GetMountingById(id);
		GameObject InfoFrame = carPort.InfoFrame;
		InfoFrame.transform.Find("Lab_NameFrame/Lab_Name").GetComponent<UILabel>().text = mountingData.name;
		InfoFrame.transform.Find("Lab_FeatureFrame").GetComponent<UILabel>().text = mountingData.AttName;
		InfoFrame.transform.Find("Lab_FeatureFrame/Slid_Feature/Lab_FeatureNum").GetComponent<UILabel>().text = mountingData.AttValue.ToString();

		
		// The level is read back from the item's slider and not from the car data, so callers must
		// refresh the slider first, as both upgrade handlers do.
		float sliderValue = tog.transform.Find("Slid_Star").GetComponent<UISlider>().value;
		InfoFrame.transform.Find("icon").GetComponent<UISlider>().value = sliderValue;
		
		InfoFrame.transform.Find("icon").GetComponent<UISprite>().spriteName = mountingData.img;
		InfoFrame.transform.Find("explain").GetComponent<UILabel>().text = mountingData.describe;
		InfoFrame.transform.Find("name").GetComponent<UILabel>().text = mountingData.name;
		
		// Level 5 counts as maxed: the cost and strengthen button are hidden, the title is shown,
		// and the full-level button stops taking clicks.
		if (sliderValue >= 1) {
			carPort.InfoFrame.transform.Find("Btn_Strengthen").gameObject.SetActive(false);
			carPort.InfoFrame.transform.Find("money").gameObject.SetActive(false);
			carPort.InfoFrame.transform.Find("Lab_Title").gameObject.SetActive(true);
			transform.parent.FindChild("InfoFrame/Btn_full").GetComponent<BoxCollider>().enabled = false;

		} else {
			carPort.InfoFrame.transform.Find("Btn_Strengthen").gameObject.SetActive(true);
			carPort.InfoFrame.transform.Find("money").gameObject.SetActive(true);
			carPort.InfoFrame.transform.Find("Lab_Title").gameObject.SetActive(false);
			transform.parent.FindChild("InfoFrame/Btn_full").GetComponent<BoxCollider>().enabled = true;
			
			UILabel labCost = carPort.InfoFrame.transform.Find("money/Lab_number").GetComponent<UILabel>();
			UISprite spCost = carPort.InfoFrame.transform.Find("money").GetComponent<UISprite>();
			
			MoutigUpCost mountingUpData = CInstance<DataManager>.GetInstance().read.GetMoutigCostByID(id);
			// The cost table is indexed by current level, so level 2 (slider 0.4) reads
			// CostValue[2], the cost of going to level 3; the table needs an entry for each level
			// from 0 to 4.
			MoutigUpCostValue costValue = mountingUpData.CostValue[(int)(sliderValue*5)];
			
			labCost.text = costValue.costCount.ToString();
			costItemID = costValue.costID;
			costItemCount = costValue.costCount;
			// Any other cost ID leaves the money sprite as it was.
			if(costValue.costID == 10001){
				spCost.spriteName = "BattleFinishUI_Dollar";
			}else if(costValue.costID == 10003){
				spCost.spriteName = "BattleFinshUI_Gold";
			}
		}
	}
}
