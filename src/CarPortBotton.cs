/*
 * Builds the car grid in the garage's Carport panel and handles choosing, equipping and buying
 * cars. Start makes one toggle per car in read.CarDataDict and marks owned and equipped cars with
 * badge sprites. A tap goes through OnToggleChange, which starts a pedestal animation on the main
 * menu, then either equips an owned car through SelectCarCB or opens CarPort's unlock dialog with
 * callBackComplete as the buy callback. callBackComplete charges the price, adds the car and
 * equips it through receiveUnlock and SelectCarCB. When the pedestal's drop ends, CompleteMove
 * sets the chosen car and its material; currentTog, selectCarID and selectCarIndex carry the
 * choice between these steps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;
public class CarPortBotton : UIBase {
	
	/// <summary>
	/// 更换车辆的UI
	/// </summary>
	private UIScrollView changeCar;

	/// <summary>
	/// 车辆格子
	/// </summary>
	private UIGrid carGrid;
	/// <summary>
	/// 涂装
	/// </summary>
	public CarScrawl carScrawl;

	/// <summary>
	/// Set in Start from GameManager's second panel; its unlock dialog and SetEnable are driven
	/// from here.
	/// </summary>
	public CarPort carPort;
	private UIMainMenu menu;
	/// <summary>
	/// Blocker in the scroll view, shown while the pedestal animation runs so the grid can't be
	/// tapped.
	/// </summary>
	private GameObject parryGo;

	/// <summary>
	/// Toggle of the last car tapped; receiveUnlock, SelectCarCB and CompleteMove all act on it.
	/// </summary>
	private UIToggle currentTog;

	/// <summary>
	/// Index of the chosen car in the player's car data, used with SaveCarData and GetCarByIndex.
	/// </summary>
	public int selectCarIndex = 0;

	/// <summary>
	/// Key of the tapped car in read.CarDataDict; callBackComplete buys this car.
	/// </summary>
	public int selectCarID = 0;

	/// <summary>
	/// Seconds per pedestal move; secondTime is the pause before the pedestal returns.
	/// </summary>
	public float moveTime = 0.4f;

	public float secondTime = 0.5f;

	bool isFirst = true;

	



	

	void Start () {
		
		changeCar  = transform.Find ("BOTFrame/MainFrame/Scroll View_Carport").GetComponent<UIScrollView> ();
			
		parryGo = changeCar.transform.Find ("Parry").gameObject;
		parryGo.gameObject.SetActive (false);
		
		menu  = CInstance<GameManager>.GetInstance ()._panelMain.GetComponentInChildren <UIMainMenu>();

		carPort  = CInstance<GameManager>.GetInstance ()._panelSecond.GetComponentInChildren (typeof(CarPort)) as CarPort;
		carScrawl = CInstance<GameManager>.GetInstance ().uiSecond.transform.Find ("CarScrawl").GetComponent<CarScrawl> ();
		carGrid = changeCar.transform.Find ("UIGrid").GetComponent<UIGrid> ();

		UnityEngine.Object item = Resources.Load ("Prefabs/UI/Item_Carport");//加载车库格子预设


		// One grid cell per car in the server table; the car key is kept as the toggle's user data
		// and read back on selection.
		foreach (KeyValuePair<int, CarSeverData> car in CInstance<DataManager>.GetInstance().read.CarDataDict) {
			
			GameObject cartogGame = GameObject.Instantiate (item) as GameObject;
			UIToggle togCar = cartogGame.GetComponent<UIToggle>();
			togCar.SetUserData( car.Key );
			EventDelegate.Add (togCar.onChange, OnToggleChange );
			UISprite img = cartogGame.transform.Find ("Pic_Item").GetComponent<UISprite>();
			img.transform.localPosition = new Vector3(0,-15,0);
			img.spriteName = car.Value.imgName;
			// Scale is reset to 1 after AddChild moves the cell under the grid.
			carGrid.AddChild( cartogGame.transform );
			cartogGame.transform.localScale = new Vector3 (1.0f,1.0f,1.0f);
			cartogGame.transform.Find ("Slid_Star").gameObject.SetActive(false);
			cartogGame.transform.Find ("Lab_Name").GetComponent<UILabel>().text = car.Value.name;
			// Cars found in carDataList are owned and get the unequipped badge; others keep the
			// prefab's badges, and OnToggleChange reads a visible Pic_Btn_UnLock as not owned.
			for (int i = 0; i < CInstance<DataManager>.GetInstance().carDataList.Count; i++) {
				if(CInstance<DataManager>.GetInstance().carDataList[i].CarId == car.Key )
				{
					cartogGame.transform.Find ("Pic_Btn_UnEquip").gameObject.SetActive(true);
					cartogGame.transform.Find ("Pic_Btn_Equip").gameObject.SetActive(false);
					cartogGame.transform.Find ("Pic_Btn_UnLock").gameObject.SetActive(false);
					// State 1 marks the equipped car; its index becomes selectCarIndex and its
					// cell gets the equipped badge.
					if(CInstance<DataManager>.GetInstance().carDataList[i].state == 1)
					{
						selectCarIndex = CInstance<DataManager>.GetInstance().GetCarByID(car.Key).index;
						cartogGame.transform.Find ("Pic_Btn_UnEquip").gameObject.SetActive(false);
						cartogGame.transform.Find ("Pic_Btn_Equip").gameObject.SetActive(true);
						// Setting the toggle fires OnToggleChange at once; the isFirst flag makes
						// that first call return, so the opening selection neither plays the
						// pedestal animation nor saves again.
						togCar.Set(true);
					}
				}
			}
		
		}
		
	}

	/// <summary>
	/// Works on selectCarID, not the id argument. buyType 2 charges money and 3 charges gold as a
	/// negative amount; when setAddMoney or setAddGold returns true the method stops and no car is
	/// added.
	/// </summary>
	private void callBackComplete( int id )
	{
		CarSeverData carSever = CInstance<DataManager>.GetInstance().read.CarDataDict[selectCarID];
		if( carSever.buyType == 2 )
		{
			if(menu.setAddMoney(-carSever.buy ,"购买："+carSever.name) )
				return;
		}
		else if( carSever.buyType == 3 )
		{
			if (menu.setAddGold (-carSever.buy, "购买："+carSever.name))
				return;
		}
		// The new car becomes selectCarIndex and SeleteCar before receiveUnlock equips it.
		CarData tempData =	CInstance<DataManager>.GetInstance().AddCarDataByCarID(selectCarID);
		selectCarIndex = tempData.index;
		CInstance<DataManager>.GetInstance().SeleteCar = tempData;

		DCEvent.onEvent("buyCar", CInstance<DataManager>.GetInstance().read.GetCarSeverDataByID(tempData.CarId).name);
		receiveUnlock (null);
	}

	/// <summary>
	/// Sets the current cell's badges to owned, gives back the tabs, hides the unlock dialog and
	/// then equips the car through SelectCarCB.
	/// </summary>
	private void receiveUnlock(JsonData json)
	{
		currentTog.transform.Find ("Pic_Btn_Equip").gameObject.SetActive(false);
		currentTog.transform.Find ("Pic_Btn_UnLock").gameObject.SetActive(false);
		currentTog.transform.Find ("Pic_Btn_UnEquip").gameObject.SetActive(true);
		carPort.SetEnable (true);
		carPort.transform.Find ("UnLockFrame").gameObject.SetActive (false);
		SelectCarCB (null);
			
	}

	private void SelectCarCB(JsonData data)
	{
		// GetCarByState is read again after the save, so the in-memory state may already show
		// the new values.
		CInstance<DataManager>.GetInstance().SaveCarData(CInstance<DataManager>.GetInstance().GetCarByState().index,"state",0);

		CInstance<DataManager>.GetInstance ().SaveCarData (selectCarIndex, "state", 1);
		CInstance<DataManager>.GetInstance().SaveCarDict ();
		//选择后要修改车辆状态
		CInstance<DataManager>.GetInstance().GetCarByState().state = 0  ;
		CInstance<DataManager>.GetInstance().GetCarByIndex(selectCarIndex).state = 1 ;

		// Every cell is reset to unequipped, then only currentTog gets the equipped badge.
		for (int i = 0; i < carGrid.GetChildList().Count; i++) {
			Transform car = carGrid.GetChild(i);
			car.Find("Pic_Btn_Equip").gameObject.SetActive(false);
			car.Find("Pic_Btn_UnEquip").gameObject.SetActive(true);
		}
		currentTog.transform.Find ("Pic_Btn_UnEquip").gameObject.SetActive(false);

		currentTog.transform.Find ("Pic_Btn_Equip").gameObject.SetActive(true);
    }  

	public void OnToggleChange()
	{
		print ("----");
		UIToggle tog = UIToggle.current;
		if(tog.value )
		{
			if(isFirst)
			{
				isFirst = false;
				return;
			}
			parryGo.SetActive(true);
			// Pedestal sinks to Y -45 over moveTime while its child 1 waits moveTime, then drops
			// to -480; with 0.4 s each, CompleteMove runs after about 0.8 s.
			menu.Pedestal.transform.DOLocalMoveY(-45,moveTime).SetEase(Ease.OutBack);
			menu.Pedestal.transform.Find("1").DOLocalMoveY(-480,moveTime).SetDelay(moveTime).OnComplete(() =>
           {
				CompleteMove(tog.transform);
			    DCEvent.onEvent ("equipCar",CInstance<DataManager>.GetInstance().read.GetCarSeverDataByID ( CInstance<DataManager>.GetInstance ().SeleteCar.CarId).name);
	           });
			// Set after the tween starts but before its callback, so CompleteMove reads this
			// toggle.
			currentTog = tog;

			selectCarID = int.Parse( tog.GetUserData() );
			// A hidden unlock badge means the car is owned, so it is equipped at once and the
			// unlock dialog is closed.
			if( ! tog.transform.Find("Pic_Btn_UnLock").gameObject.activeSelf )
			{
				selectCarIndex = CInstance<DataManager>.GetInstance ().GetCarByID (selectCarID).index;
				SelectCarCB(null);
				carPort.transform.Find ("UnLockFrame").gameObject.SetActive (false);
				carPort.SetEnable (true);
			}else
			{
				print( CInstance<DataManager>.GetInstance().read.CarDataDict[selectCarID].name );
				carPort.transform.Find ("UnLockFrame").gameObject.SetActive (true);
                // For one car matched by name, a product purchase dialog opens; on success the car
                // with ID 1006 is added and receiveUnlock equips it. The regular unlock dialog
                // below is still filled in.
                if (CInstance<DataManager>.GetInstance().read.CarDataDict[selectCarID].name == "黑蝠战车")
                {
                    CInstance<GameManager>.GetInstance().BuyByProductIdDialog(300005, () => {
                        CInstance<DataManager>.GetInstance().AddCarDataByCarID(1006);
                        receiveUnlock(null);

                    }, null);
                }
				// The tab toggles stay locked until the purchase finishes or the unlock frame is
				// closed (receiveUnlock or closeLock_Btn unlocks them).
				carPort.SetEnable (false);
				CarSeverData carSever = CInstance<DataManager>.GetInstance().read.CarDataDict[int.Parse(tog.GetUserData()) ];
				// buyType picks the dialog layout, buyText fills its label and callBackComplete
				// becomes the buy callback.
				carPort.UnLockFrame(carSever.buyType,callBackComplete,carSever.buyText);
			}
			
		}

	}
		

	
	private void CompleteMove(Transform tf)
	{
		
		// Car ID is read into a local from currentTog; for a car the player doesn't own, SeleteCar
		// and selectCarIndex are left as they are.
		int selectCarID  = int.Parse (currentTog.GetUserData () as string);
		if( CInstance<DataManager>.GetInstance ().GetCarByID (selectCarID) != null )
		{
			CInstance<DataManager>.GetInstance ().SeleteCar = CInstance<DataManager>.GetInstance ().GetCarByID (selectCarID);
			selectCarIndex = CInstance<DataManager>.GetInstance ().GetCarByID (selectCarID).index;
		}
		CarSeverData carSever = CInstance<DataManager>.GetInstance().read.GetCarSeverDataByID(selectCarID);
        // The pedestal comes back after a delay of secondTime, and parryGo covers the grid until
        // then, so further taps wait for the animation to finish.
        menu.Pedestal.transform.DOLocalMoveY(0, moveTime).SetDelay(secondTime).OnComplete(() =>
        {
            parryGo.SetActive(false);
        });
		// Child 1 rises to -195 at once; with moveTime 0.4 and secondTime 0.5, the pedestal is
		// back at 0 and parryGo is hidden about 0.9 s after CompleteMove starts.
		menu.Pedestal.transform.Find ("1").DOLocalMoveY(-195, moveTime);
		// Material is set from the tapped car ID, owned or not.
		menu.SetMaterial( selectCarID );

	}
}
