/*
 * Runs the main menu screen: Start caches UI nodes, wires every button to a handler, shows
 * currency balances, plays the pedestal drop-in animation and routes first-time guidance or
 * daily-reward screens through GameManager states. The selected car is drawn from DataManager:
 * SetMaterial picks the body sprite, weapon and hue, and showCarValue tweens the stat sliders and
 * computes a star score. Car body colour is applied late, at render time, through the BodySprite
 * onRender hook reading the bodyHue field. setAddGold and setAddMoney change, display and save the
 * player's balances, and open a shortfall screen when a spend cannot be covered. Mode buttons
 * raise the door and then hand off to a level state that hides this menu.
 */
using UnityEngine;
using System;
using LitJson;
using DG.Tweening;

public class UIMainMenu : UIBase
{
    /// <summary>
    /// Replaced in Start by a node under GameManager's uiMain, so any Inspector value is
    /// overwritten; Car is looked up beneath it.
    /// </summary>
    public GameObject Pedestal;

    GameObject Car;
    /// <summary>
    /// Filled in Start from every Sprite under the Resources path; GetSpriteByName searches only
    /// this array.
    /// </summary>
    public Sprite[] CarSprArray;
    UI2DSprite BodySprite;
    /// <summary>
    /// Read by SetBodyMaterialValue on each render of the body sprite, so a change here shows on
    /// the next draw without touching the material directly.
    /// </summary>
    public float bodyHue;
    public UI2DSprite WeaponSprite;
    /// <summary>
    /// Overwritten by SetMaterial with the result of GetCarByID, which can be null for a car the
    /// player does not own.
    /// </summary>
    CarData cardata;
		UIInput playerNameInput;
    UILabel PlayerNameLabel;
		UILabel randomName;
		UILabel nameTip;
		UIButton level_Btn;
		GameObject DoorGo;

		bool isFriend;
		bool isTalk;

		GameObject ChatGo;
		GameObject BotFrameGo;

		GameObject modeGameObject;

		/// <summary>
		/// Duration in seconds of each stat-slider tween in showCarValue.
		/// </summary>
		float showCarValueEffectTime=0.5f;

		void Start ()
		{
			// ButtonEvent comes from UIBase; only the "Btn_Start" and "Tool" names are handled in
			// OnButtonClick.
			ButtonEvent += OnButtonClick;
			CInstance<GameManager>.GetInstance().PlayBGM("Prefabs/Audio/BackgroundMusic/MenuBackground");

			ChatGo = this.transform.Find("MainUI/Chat").gameObject;
			BotFrameGo = this.transform.Find("MainUI/Friend").gameObject;

			playerNameInput = this.transform.Find("UI-Name/Pic_Shade/Pic_NameFrame/NameInput/Lab_TextBox").GetComponent<UIInput>();
			// Pre-fills the name box with the stored name, which is empty for a player who has not
			// named themselves yet.
			playerNameInput.value = CInstance<DataManager>.GetInstance().playerData.Name;
			PlayerNameLabel = this.transform.Find("MainUI/Player/Pic_PlayerNameFrame/Lab_PlayerName").GetComponent<UILabel>();


			modeGameObject = this.transform.Find("UI-mode").gameObject;

			UIButton exit_Btn = this.transform.Find("MainUI/Player/Control - Colored Button").GetComponent<UIButton>();
			UIEventListener.Get(exit_Btn.gameObject).onClick = ExitButton;

			CarSprArray = Resources.LoadAll<Sprite>("Atlases/Main/CarSprite2D");
			// Pedestal must be found before Car, since Car is a child of it; both belong to
			// GameManager's uiMain rather than this transform.
			Pedestal = CInstance<GameManager>.GetInstance().uiMain.transform.Find("OtherUI/Scroll View/UIWrap Content/FarLayer/2").gameObject;
			Car = Pedestal.transform.Find("1/Item_Car").gameObject;

			// 开始挑战
			UIButton challenge = modeGameObject.transform.Find("Sprite/tz").GetComponent<UIButton>();
			UIEventListener.Get(challenge.gameObject).onClick = mode_challenge;

            // The daily screen is only auto-queued at guidance step 17 or -1, when today's reward
            // is unclaimed, the claim count has not passed the number of reward days in the table,
            // and DataManager allows it.
            if (CInstance<DataManager>.GetInstance().playerData.guidance == 17 || CInstance<DataManager>.GetInstance().playerData.guidance ==-1)
            {
                if (CInstance<DataManager>.GetInstance().playerData.DailyIsReward == 0 && CInstance<DataManager>.GetInstance().playerData.dailyRewardCount <= CInstance<DataManager>.GetInstance().read.dayRewardDict.Count && CInstance<DataManager>.GetInstance().canShowGameDaily)
                {
                    CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameDaily);
                }
            }

			// First-visit branch: in game mode 2 the gift2_window prefab opens under the second
			// panel and the flag is saved as 1, so it appears once; in other modes guidance step 8
			// queues the talk state instead.
			if (CInstance<DataManager>.GetInstance().playerData.isGuideCheShen==0) {
				int modeint=-1;
				modeint=CInstance<GameManager>.GetInstance().GetGameMode();
				if(modeint!=2){
					if (CInstance<DataManager>.GetInstance().playerData.guidance==8) {
						CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameTalk);
					}
				}
				else{
					GameObject ak=Resources.Load("Prefabs/UI/gift2_window") as GameObject;
					NGUITools.AddChild(CInstance<GameManager>._instance._panelSecond,ak);
					CInstance<DataManager>.GetInstance().playerData.isGuideCheShen=1;
					CInstance<DataManager>.GetInstance().SaveUser("isGuideCheShen",CInstance<DataManager>.GetInstance().playerData.isGuideCheShen);
				}

			}
			// Sets the start positions that CompleteMove animates from: the inner car holder
			// begins at y -400 and the pedestal at y -45.
			Pedestal.transform.Find("1").localPosition = new Vector3(14f,-400,0);
			Pedestal.transform.localPosition = new Vector3(0,-45,0);
			CompleteMove();


            //车辆状态
			cardata = CInstance<DataManager>.GetInstance().GetCarByState();
			CInstance<DataManager>.GetInstance().SeleteCar = cardata;
			// BodySprite must be assigned before SetMaterial and the onRender hook below, both of
			// which use it.
			BodySprite = Car.transform.Find("3").GetComponent<UI2DSprite>();

			UILabel dollarCount = this.transform.Find("MainUI/Player/Pic_DollarFrame/Lab_Dollar").GetComponent<UILabel>();
			dollarCount.text = CInstance<DataManager>.GetInstance().playerData.money.ToString();
			// Each balance is also passed to DCCoin with a currency name string, matching the
			// names setAddGold and setAddMoney use.
			DCCoin.setCoinNum(CInstance<DataManager>.GetInstance().playerData.money,"美元");

			UILabel goldCount = this.transform.Find("MainUI/Player/Pic_GoldBarFrame/Lab_GoldBar").GetComponent<UILabel>();
			goldCount.text = CInstance<DataManager>.GetInstance().playerData.gold.ToString();
			DCCoin.setCoinNum(CInstance<DataManager>.GetInstance().playerData.gold,"金砖");


			// Hooks the hue update into rendering so the body material gets the current bodyHue
			// every draw.
			BodySprite.onRender += SetBodyMaterialValue;

			// SetMaterial reassigns cardata from GetCarByID, so the next line reads the weapon of
			// that reassigned object.
			SetMaterial(cardata.CarId);
			ChangeWeapon(cardata.Weapon.ID);


			level_Btn = this.transform.Find("OtherUI/Scroll View/UIWrap Content/FarLayer/Btn_Start").GetComponent<UIButton>();
			UIEventListener.Get(level_Btn.gameObject).onClick = Level_Button;
			DoorGo = this.transform.Find("OtherUI/Scroll View/UIWrap Content/FarLayer/Door").gameObject;

			UIButton mail_Button = this.transform.Find("OtherUI/Scroll View/UIWrap Content/FarLayer/Mail").GetComponent<UIButton>();
			UIEventListener.Get(mail_Button.gameObject).onClick = OpenMailUI;


			UIButton shop_Button = this.transform.Find("OtherUI/Scroll View/UIWrap Content/FarLayer/Shop").GetComponent<UIButton>();
			UIEventListener.Get(shop_Button.gameObject).onClick = OpenShopUI;

            UIButton Money_Btn = this.transform.Find("MainUI/Player/Pic_DollarFrame/money_Btn").GetComponent<UIButton>();
            // The dollar and gold buttons and the gift button share OpenShopUI, which picks the
            // shop tab from the clicked object's name.
            UIEventListener.Get(Money_Btn.gameObject).onClick = OpenShopUI;
            UIButton Gold_Btn = this.transform.Find("MainUI/Player/Pic_GoldBarFrame/dollar_Btn").GetComponent<UIButton>();
            UIEventListener.Get(Gold_Btn.gameObject).onClick = OpenShopUI;

			UIButton dailyBtn = this.transform.Find("MainUI/Player/Pic_PlayerNameFrame/Darly").GetComponent<UIButton>();
			UIEventListener.Get(dailyBtn.gameObject).onClick = OpenDaily;

			UIButton endless_Btn = modeGameObject.transform.Find("Sprite/wz").GetComponent<UIButton>();
			UIEventListener.Get(endless_Btn.gameObject).onClick = mode_endless;

			UIButton giftBtn = this.transform.Find("MainUI/Player/Pic_PlayerNameFrame/gift").GetComponent<UIButton>();
			UIEventListener.Get(giftBtn.gameObject).onClick = OpenShopUI;

			UIButton colseBtn = modeGameObject.transform.Find("Sprite/button").GetComponent<UIButton>();
			UIEventListener.Get(colseBtn.gameObject).onClick = colse_modeChoose;

			UIButton gear_Btn = this.transform.Find("OtherUI/Scroll View/UIWrap Content/FarLayer/Gear").GetComponent<UIButton>();
			UIEventListener.Get(gear_Btn.gameObject).onClick = OpenGear;

			UIButton about_Btn = this.transform.Find("MainUI/but_about").GetComponent<UIButton>();
			UIEventListener.Get(about_Btn.gameObject).onClick = OpenAbout;

			GameObject rank_Go=this.transform.Find("MainUI/Player/Pic_PlayerNameFrame/RankingPoints").GetChild(0).gameObject;
			UIEventListener.Get(rank_Go).onClick=OpenRank;
		
			GameObject raf_Go=this.transform.Find("MainUI/Player/Pic_PlayerNameFrame/raffie").GetChild(0).gameObject;
			UIEventListener.Get(raf_Go).onClick=OpenRaf;

			GameObject luck_Go=this.transform.Find("MainUI/Player/Pic_PlayerNameFrame/lottery").GetChild(0).gameObject;
			UIEventListener.Get(luck_Go).onClick=OpenLuck;

			// OpenChangName runs only once the guide flag is already 1; it then decides from the
			// stored name whether the naming dialog is needed.
			if(CInstance<DataManager>.GetInstance().playerData.IsGuideOver==1){
				OpenChangName();
			}

		}
	 
	   /// <summary>
	   /// Saves IsGuideOver as 1, then either opens the naming dialog when no name is stored or
	   /// hides it and shows the stored name on the player label.
	   /// </summary>
	   public void OpenChangName()
	    {
		    CInstance<DataManager>.GetInstance().playerData.IsGuideOver = 1;
		    CInstance<DataManager>.GetInstance().SaveUser("IsGuideOver", CInstance<DataManager>.GetInstance().playerData.IsGuideOver);
		    if (string.IsNullOrEmpty(CInstance<DataManager>.GetInstance().playerData.Name))
		    {
			    this.transform.FindChild("UI-Name").gameObject.SetActive(true);
			    // AddStateComplete must run before the confirm button can be used, because it
			    // assigns nameTip, which confirmName_Button writes.
			    AddStateComplete(0);
		    }
		    else
		    {
			    this.transform.FindChild("UI-Name").gameObject.SetActive(false);
			    PlayerNameLabel.text = CInstance<DataManager>.GetInstance().playerData.Name;
		    }
	    }

		/// <summary>
		/// OpenRank, OpenRaf and OpenLuck each clear every child of the second panel first, then
		/// activate their own child node of this menu.
		/// </summary>
		void OpenRank(GameObject button){
			print("OpenRank");
			DestroySecondChild();
			this.transform.FindChild("Rank").gameObject.SetActive(true);
		}

		void OpenRaf(GameObject button){
			print("OpenRaf");
			DestroySecondChild();
			this.transform.FindChild("Raf").gameObject.SetActive(true);
		}

		void OpenLuck(GameObject button){
			print("OpenLuck");
			DestroySecondChild();
			this.transform.FindChild("UI-lottery").gameObject.SetActive(true);
		}

		void OpenAbout(GameObject go){
			CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameAbout);
		}

		void OpenGear(GameObject go){
			CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameSystemSet);
		}

		void OpenDaily(GameObject go){
			CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameDaily);
		}

		/// <summary>
		/// Handles named clicks raised through UIBase's ButtonEvent; "Btn_Start" does nothing here,
		/// "Tool" opens car strengthening, other names are ignored.
		/// </summary>
		public void OnButtonClick(string name)
		{
			Debug.Log("mmc " + name);
			switch (name)
			{
			case "Btn_Start":

				
				break;
			case "Tool":
				CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateCarStrengthen);
				break;
			default:
				break;
			}
		}
		void colse_modeChoose(GameObject go){
			modeGameObject.SetActive(false);

		}
		/// <summary>
		/// Hides the mode panel, slides the door and the level button up to y 280 over 0.5 s, and
		/// only after the door tween ends adds the level state, passing SetActiviteSelf so this
		/// menu is hidden.
		/// </summary>
		void mode_endless(GameObject go){
			modeGameObject.SetActive(false);

			DoorGo.transform.DOLocalMoveY(280,.5f).OnComplete(()=>{
				CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateLevel,null,SetActiviteSelf);
			});

			level_Btn.transform.DOLocalMoveY(280,.5f);
			// The mode is stored at once, before the tween finishes, so it is already set when the
			// level state is added.
			CInstance<DataManager>.GetInstance().mode=GameMode.ENDLESS_MODE;

		}

		/// <summary>
		/// Same door sequence as mode_endless, but it enters the other-mode state and stores
		/// CHALLENGE_MODE.
		/// </summary>
		void mode_challenge(GameObject go){
			modeGameObject.SetActive(false);

			DoorGo.transform.DOLocalMoveY(280,.5f).OnComplete(()=>{
				CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateotherMode,null,SetActiviteSelf);
			});
			level_Btn.transform.DOLocalMoveY(280,.5f);
			CInstance<DataManager>.GetInstance().mode=GameMode.CHALLENGE_MODE;

		}
		void ExitButton(GameObject go){

			Application.Quit();
		}

		/// <summary>
		/// Snaps the door and the level button back to y 95, undoing the y 280 move from the mode
		/// handlers; the button takes the door's x rather than its own.
		/// </summary>
		public void CloseDoor(){
			DoorGo.transform.localPosition=new Vector3(DoorGo.transform.localPosition.x,95,0);
			level_Btn.transform.localPosition = new Vector3(DoorGo.transform.localPosition.x,95,0);
		}

		void OpenMailUI(GameObject go)
		{
			CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameMail);
		}
		/// <summary>
		/// Passes the shop a JSON object whose "name" picks the tab: "gift", "money_Btn" or
		/// "dollar_Btn" pass through as they are, and any other sender, such as the object named
		/// "Shop", maps to "money_Btn".
		/// </summary>
		void OpenShopUI(GameObject go)
		{
			JsonData data = new JsonData();
            if (go.name == "gift")
            {
                data["name"] = go.name;
            }
            else if (go.name == "money_Btn")
            {
                data["name"] = go.name;
            }
            else if (go.name == "dollar_Btn")
            {
                data["name"] = go.name;
            }
            else
            {
                data["name"] = "money_Btn";
            }
			CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameShop, data);
        }
		/// <summary>
		/// Starts the drop-in: the car holder eases from -400 to -195 over 0.4 s at once, while the
		/// pedestal waits 0.5 s and then eases from -45 to 0, so the car settles first.
		/// </summary>
		private void CompleteMove()
		{
			Pedestal.transform.DOLocalMoveY(0,0.4f).SetDelay(0.5f).SetEase(Ease.InQuad);
			Pedestal.transform.Find("1").DOLocalMoveY(-195,0.4f).SetEase(Ease.InQuad);
		}
		/// <summary>
		/// Prepares the naming dialog: clears the tip label and wires the random-name and confirm
		/// buttons. The int argument is not read.
		/// </summary>
		public void AddStateComplete(int data)
		{


			nameTip = this.transform.Find("UI-Name/Pic_Shade/Pic_NameFrame/NameInput/Lab_Tip").GetComponent<UILabel>();
			nameTip.text = string.Empty;

			UIButton random_Btn = this.transform.Find("UI-Name/Pic_Shade/Pic_NameFrame/Btn_Random").GetComponent<UIButton>();
			UIEventListener.Get(random_Btn.gameObject).onClick = random_Button;

			UIButton confirm_Btn = this.transform.Find("UI-Name/Pic_Shade/Pic_NameFrame/Btn_Confirm").GetComponent<UIButton>();
			UIEventListener.Get(confirm_Btn.gameObject).onClick = confirmName_Button;

		}
	
		void confirmName_Button(GameObject go)
		{
			nameTip.text  = string.Empty;
			// An empty box sets the tip and stops; any other value goes through receiveName's
			// checks.
			if (playerNameInput.value == string.Empty)
			{
				nameTip.text = "昵称不能为空！";
				return;
			}
			else
			{   
				receiveName(null);
			}

		}

		/// <summary>
		/// Validates the typed name and, if it passes, stores, displays and saves it and closes the
		/// dialog. Each failed check writes a tip and returns, leaving the saved name unchanged.
		/// </summary>
		void receiveName(JsonData data)
		{
			char[] nameChars = playerNameInput.value.ToLower().ToCharArray();
			// Length is counted in UTF-16 chars and must be 4 to 25 inclusive; "abc" fails as too
			// short and a 26-char name as too long.
			if(nameChars.Length > 25)
			{
				nameTip.text = "名字过长，请重新输入！";
				return;
			}
			if(nameChars.Length < 4)
			{
				nameTip.text = "名字过短，请重新输入！";
				return;
			}
			for(int i = 0; i < playerNameInput.value.Length; i++)
			{
				int charCode = playerNameInput.value[i];
				// Rejects codes 1–47 and 123–127, such as space (32), '!' or '~'. Digits, the
				// range 58–96 (letters plus some symbols) and all codes of 128 and above,
				// including CJK characters, pass. Example: "car 7" fails on the space.
				if ((charCode>0 && charCode<48) || (charCode>122 && charCode<128))
				{
					nameTip.text = "名字存在非法字符，请重新输入！";
					return;
				}
			}
			// After the per-character scan, DataManager's CheckDirtyName check must return true,
			// or the same tip is shown.
			if(!CInstance<DataManager>.GetInstance().CheckDirtyName(playerNameInput.value))
			{
				nameTip.text = "名字存在非法字符，请重新输入！";
				return;
			}

			CInstance<DataManager>.GetInstance().playerData.Name = playerNameInput.value;
			PlayerNameLabel.text = playerNameInput.value;

			// The name is set on playerData and the label before the UI closes, and it is saved
			// last, under the key "name".
			CInstance<GameManager>.GetInstance().CloseSecondUI();


			this.transform.FindChild("UI-Name").gameObject.SetActive(false);

			CInstance<DataManager>.GetInstance().SaveUser("name",CInstance<DataManager>.GetInstance().playerData.Name);
           

		}
		void random_Button(GameObject go)
		{
			print("随机名字");
			// Replaces the box contents with a name from the read table; it is still checked by
			// receiveName when confirmed.
			playerNameInput.value = CInstance<DataManager>.GetInstance().read.GetName();
		}

		/// <summary>
		/// Looks up the weapon by id and uses its type (71, 72 or 73) both as the child node name
		/// and as a selector. Only the matching node is shown, and its sprites are placed with that
		/// slot's two offsets from the selected car's server data.
		/// </summary>
		public void ChangeWeapon(int weaponuid){
			Mountig mount=CInstance<DataManager>.GetInstance().read.GetMountingById(weaponuid);
			CarSeverData carSever=CInstance<DataManager>.GetInstance().read.GetCarSeverDataByID(CInstance<DataManager>.GetInstance().SeleteCar.CarId);
			UISprite weaponSprite= Car.transform.Find(mount.type+"/1").GetComponent<UISprite>();
			UISprite glowSprite=Car.transform.Find(mount.type+"/2").GetComponent<UISprite>();
			// All three weapon nodes are hidden first so that switching weapon type leaves only
			// one visible.
			Car.transform.Find("71").gameObject.SetActive(false);
			Car.transform.Find("72").gameObject.SetActive(false);
			Car.transform.Find("73").gameObject.SetActive(false);
			if (mount.type==71) {
				Car.transform.Find(mount.type.ToString()).gameObject.SetActive(true);
				weaponSprite.transform.localPosition=carSever.tataPosition1;
				glowSprite.transform.localPosition=carSever.tataPosition2;
			} else if (mount.type==72) {
				Car.transform.Find(mount.type.ToString()).gameObject.SetActive(true);
				weaponSprite.transform.localPosition=carSever.bombPosition1;
				glowSprite.transform.localPosition=carSever.bombPosition2;
			} else if (mount.type==73) {
				Car.transform.Find(mount.type.ToString()).gameObject.SetActive(true);
				weaponSprite.transform.localPosition=carSever.missilePosition1;
				glowSprite.transform.localPosition=carSever.missilePosition2;
			}
			weaponSprite.spriteName=mount.img;
			weaponSprite.MakePixelPerfect();
			// The glow sprite name is the weapon image name with "_1" turned into "_2", for
			// example "gun_1" gives "gun_2"; Replace changes every "_1" in the name.
			glowSprite.spriteName=mount.img.Replace("_1","_2");
			glowSprite.MakePixelPerfect();

		
		
		}

		/// <summary>
		/// If a second-level UI is open, the CarPort found inside it is closed before the mode
		/// chooser is shown.
		/// </summary>
		private void Level_Button(GameObject go)
		{
			if (CInstance<GameManager>.GetInstance().uiSecond)
			{
				CarPort cp = CInstance<GameManager>.GetInstance().uiSecond.GetComponentInChildren<CarPort>();
				cp.CloseUI();
			}

			receiveLevelData(null);
		}
		void receiveLevelData(JsonData data)
		{
			modeGameObject.SetActive(true);
			// At guidance step 14 the talk state is queued on top of the mode chooser.
			if(CInstance<DataManager>.GetInstance().playerData.guidance==14){
				CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameTalk);
			}

		}

		/// <summary>
		/// Used as the completion callback of the level states added by the mode handlers; the int
		/// argument is not read.
		/// </summary>
		void SetActiviteSelf(int x)
		{
			this.gameObject.SetActive(false);
		}
		/// <summary>
		/// Sets the add gold.加钱减钱,设置负数即为减钱
		/// </summary>
		/// <returns><c>true</c>, if the gold could not be taken, <c>false</c> otherwise.</returns>
		/// <param name="gold">Gold.正数为加钱,负数为减钱</param>
		public bool setAddGold(int gold,string reasom=""){
			print(gold);
			// Zero is not treated as a gain: it falls to the spend branch, where the balance check
			// passes, DCCoin.lost is reported with 0 and false is returned.
			if (gold > 0)
			{
				int ssi=0;
				ssi=CInstance<DataManager>.GetInstance().playerData.gold + gold;


				DCCoin.gain(reasom,"金砖",gold,ssi);

				CInstance<DataManager>.GetInstance().playerData.gold = ssi;
				UILabel goldCount = this.transform.Find("MainUI/Player/Pic_GoldBarFrame/Lab_GoldBar").GetComponent<UILabel>();
				goldCount.text = CInstance<DataManager>.GetInstance().playerData.gold.ToString();
				CInstance<DataManager>.GetInstance().SaveUser("gold",CInstance<DataManager>.GetInstance().playerData.gold);

				return false;
			}else{
				int ssi=0;
				ssi=CInstance<DataManager>.GetInstance().playerData.gold + gold;
				int gol=Mathf.Abs(gold);
				// Example: balance 50 and gold -30 give ssi 20; 50 >= 30, so the balance becomes
				// 20, is shown and saved, and false is returned. With balance 10 the check fails
				// and the balance is left unchanged.
				if (CInstance<DataManager>.GetInstance().playerData.gold >= gol)
				{
					DCCoin.lost(reasom,"金砖",gold,ssi);

					CInstance<DataManager>.GetInstance().playerData.gold -= gol;
					UILabel goldCount = this.transform.Find("MainUI/Player/Pic_GoldBarFrame/Lab_GoldBar").GetComponent<UILabel>();
					goldCount.text = CInstance<DataManager>.GetInstance().playerData.gold.ToString();
					CInstance<DataManager>.GetInstance().SaveUser("gold",CInstance<DataManager>.GetInstance().playerData.gold);

					return false;
				}
				int modeint=-1;
				modeint=CInstance<GameManager>.GetInstance().GetGameMode();
				// On a shortfall, game mode 2 opens the by-product state with a fixed data code,
				// while other modes show a text dialog; both paths return true.
				if(modeint==2){
					JsonData dt=new JsonData();
					dt["Data"]="100001";
					CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateByProduct,dt);
				}else{
					JsonData dt=new JsonData();
					dt["Data"]="金砖不足！";
					CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateDiaglg,dt);
				}

				return true;
			}

		}
		/// <summary>
		/// Sets the add money.加钱或者减钱0
		/// </summary>
		/// <returns><c>true</c>, if add money was sete, <c>false</c> otherwise.加钱返回false，减钱不成功返回true</returns>
		/// <param name="money">Money.正数就加钱，负数就减钱</param>
		public bool setAddMoney(int money,string reasom=""){
			// Mirrors setAddGold for the money balance, but on a spend it assigns ssi (balance
			// plus the negative amount) instead of subtracting the absolute value, which gives the
			// same total.
			if (money > 0)
			{
				int ssi=0;
				ssi=CInstance<DataManager>.GetInstance().playerData.money + money;
				DCCoin.gain(reasom,"美元",money,ssi);
				CInstance<DataManager>.GetInstance().playerData.money = ssi;
				UILabel moneyCount = this.transform.Find("MainUI/Player/Pic_DollarFrame/Lab_Dollar").GetComponent<UILabel>();
				moneyCount.text = CInstance<DataManager>.GetInstance().playerData.money.ToString();
				CInstance<DataManager>.GetInstance().SaveUser("money",CInstance<DataManager>.GetInstance().playerData.money);

				return false;
			}
			else
			{
				int ssi=0;
				ssi=CInstance<DataManager>.GetInstance().playerData.money + money;
				int mone=Mathf.Abs(money);
				if (CInstance<DataManager>.GetInstance().playerData.money >= mone)
				{
					DCCoin.lost(reasom,"美元",money,ssi);
					CInstance<DataManager>.GetInstance().playerData.money = ssi;
					UILabel moneyCount = this.transform.Find("MainUI/Player/Pic_DollarFrame/Lab_Dollar").GetComponent<UILabel>();
					moneyCount.text = CInstance<DataManager>.GetInstance().playerData.money.ToString();
					CInstance<DataManager>.GetInstance().SaveUser("money",CInstance<DataManager>.GetInstance().playerData.money);

					return false;
				}
				int modeint=-1;
				modeint=CInstance<GameManager>.GetInstance().GetGameMode();
				// A shortfall opens the by-product state in mode 2 with its own data code, or
				// otherwise a dialog, and returns true without changing the balance.
				if(modeint==2){
					JsonData dt=new JsonData();
					dt["Data"]="200001";
					CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateByProduct,dt);
				}else{
					JsonData dt=new JsonData();
					dt["Data"]="美金不足！";
					CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateDiaglg,dt);
				}

				return true;

			}
		}

		/// <summary>
		/// Updates the car display for a car id. An unowned car (null from GetCarByID) shows its
		/// server defaults; an owned car shows its upgraded stats, sprite, weapon and colour.
		/// </summary>
		public void SetMaterial(int id)
		{
			cardata = CInstance<DataManager>.GetInstance().GetCarByID(id);
			if (cardata==null)
			{
                // Unowned cars use entry 5 of initMounting as the weapon id, so that list needs at
                // least six entries. bodyHue is not changed on this path, so the previous hue
                // stays.
                int weaponId = CInstance<DataManager>.GetInstance().read.GetCarSeverDataByID(id).initMounting[5];
				ChangeWeapon(weaponId);

                LocalCarData(id);
				showCarValue(null, id);
				return;
			}
			// For an owned car the id argument of showCarValue is unused, since stats come from
			// its mounting list.
			showCarValue(cardata, 0);

			CarSeverData carSeverData=CInstance<DataManager>.GetInstance().read.GetCarSeverDataByID(id);
			SetBodySprite(carSeverData.imgName);
			ChangeWeapon(cardata.Weapon.ID);
			bodyHue = cardata.CarColor;

		}

		/// <summary>
		/// Resets the four sliders to 0, then tweens each to its target over
		/// showCarValueEffectTime. Targets come from the car's mountings, by position: 0 top speed,
		/// 1 braking, 2 acceleration, 3 handling, 4 special. Entries past index 4 are ignored.
		/// </summary>
		public void showCarValue(CarData carData, int id = 0)
		{

			GameObject blackboard = this.transform.Find("OtherUI/Scroll View/UIWrap Content/FarLayer/Blackboard").gameObject;
			UISlider speedSlider = blackboard.transform.Find("Slid_TopSpeed").GetComponent<UISlider>();
			speedSlider.value = 0f;
			UISlider accelerationSlider = blackboard.transform.Find("Slid_Acceleration").GetComponent<UISlider>();
			accelerationSlider.value = 0f;
			UISlider handlingSlider = blackboard.transform.Find("Slid_Handling").GetComponent<UISlider>();
			handlingSlider.value = 0f;
			UISlider brakingSlider = blackboard.transform.Find("Slid_Breaking").GetComponent<UISlider>();
			brakingSlider.value = 0f;
			UILabel driveLabel = blackboard.transform.Find("Pic_Qudong/Lab_Qudong").GetComponent<UILabel>();
			UILabel star = blackboard.transform.Find("Pic_Pingfen/Lab_Pingfen").GetComponent<UILabel>();
            float topSpeed = 0;
            float braking = 0;
            float handling = 0;
            float acceleration = 0;
            float special = 0;
            if (carData != null)
            {
                CarSeverData carSever = CInstance<DataManager>.GetInstance().read.GetCarSeverDataByID(carData.CarId);
                // Stat values use each mounting's current level as the index into its upgrade
                // table.
                for (int i = 0; i < carData.moutingList.Count; i++)
                {
                    MoutigUpCost tData = CInstance<DataManager>.GetInstance().read.GetMoutigCostByID(carData.moutingList[i].ID);
                    if (i == 0)
                    {
                        // The mounting's current level indexes CostValue directly, so the level
                        // must be a valid index into that upgrade table.
                        topSpeed = tData.CostValue[carData.moutingList[i].lv].attValue;
                    }
                    else if (i == 1)
                    {
                        braking = tData.CostValue[carData.moutingList[i].lv].attValue;
                    }
                    else if (i == 2)
                    {
                        acceleration = tData.CostValue[carData.moutingList[i].lv].attValue;
                    }
                    else if (i == 3)
                    {
                        handling = tData.CostValue[carData.moutingList[i].lv].attValue;
                    }
                    else if (i == 4)
                    {
                        special = tData.CostValue[carData.moutingList[i].lv].attValue;
                    }
                }
                driveLabel.text = carSever.driveType.ToString();
            }
            else
            {
                CarSeverData carSever = CInstance<DataManager>.GetInstance().read.GetCarSeverDataByID(id);
                // Without car data, the car's initial mountings are read at level 0 in the same
                // index order.
                for (int i = 0; i < carSever.initMounting.Count; i++)
                {
                    MoutigUpCost tData = CInstance<DataManager>.GetInstance().read.GetMoutigCostByID(carSever.initMounting[i]);
                    if (i == 0)
                    {
                        topSpeed = tData.CostValue[0].attValue;
                    }
                    else if (i == 1)
                    {
                        braking = tData.CostValue[0].attValue;
                    }
                    else if (i == 2)
                    {
                        acceleration = tData.CostValue[0].attValue;
                    }
                    else if (i == 3)
                    {
                        handling = tData.CostValue[0].attValue;
                    }
                    else if (i == 4)
                    {
                        special = tData.CostValue[0].attValue;
                    }
                }
                driveLabel.text = carSever.driveType.ToString();
            }



			// Top speed fills the bar at 20, so a value of 10 targets 0.5. Each OnUpdate callback
			// looks the slider up again by path and writes the tweened value.
			Tweener speedTween =DOTween.To(() => speedSlider.value, x => speedSlider.value = x, topSpeed/20f, showCarValueEffectTime);
			speedTween.OnUpdate(()=>
				{
					updateSpeedSlider(speedSlider.value);
				});
            // The acceleration slider is driven by the special stat, full at 6000, not by the
            // acceleration value.
            Tweener accelerationTween = DOTween.To(() => accelerationSlider.value, x => accelerationSlider.value = x, special/6000f, showCarValueEffectTime);
            accelerationTween.OnUpdate(() =>
            {
                updateAccelerationSlider(accelerationSlider.value);
            });
            // The handling bar averages handling/100 with (10-acceleration)/10, so a lower
            // acceleration value fills it more. Example: handling 80 and acceleration 4 give
            // (0.8+0.6)/2 = 0.7.
            Tweener handlingTween = DOTween.To(() => handlingSlider.value, x => handlingSlider.value = x, (handling/100f + (10-acceleration)/10f)/2f, showCarValueEffectTime);
            handlingTween.OnUpdate(() =>
            {
                updateHandlingSlider(handlingSlider.value);
            });
            // Braking fills the bar at 10000; 5000 targets 0.5.
            Tweener brakingTween = DOTween.To(() => brakingSlider.value, x => brakingSlider.value = x, braking/10000f, showCarValueEffectTime);
            brakingTween.OnUpdate(() =>
            {
                updateBrakingSlider(brakingSlider.value);
            });
            // Star rating is the sum of the four bar targets times 2.5, so four full bars give
            // 10.0. Example: topSpeed 10, special 3000, handling 50, acceleration 5, braking 5000
            // gives (0.5+0.5+0.5+0.5)*2.5 = 5.0, shown as "5.0".
            float starcount=(topSpeed/20f+special/6000f+(handling/100f + (10-acceleration)/10f)/2f+braking/10000f)*2.5f;
			star.text =starcount.ToString ("F1");
			
		}
        //以下方法供实时更新数值调用
		private void updateSpeedSlider(float num)
		{
			GameObject blackboard = this.transform.Find("OtherUI/Scroll View/UIWrap Content/FarLayer/Blackboard").gameObject;
			UISlider speedSlider = blackboard.transform.Find("Slid_TopSpeed").GetComponent<UISlider>();
			speedSlider.value = num;
		}
        private void updateAccelerationSlider(float num)
        {
            GameObject blackboard = this.transform.Find("OtherUI/Scroll View/UIWrap Content/FarLayer/Blackboard").gameObject;
            UISlider slider = blackboard.transform.Find("Slid_Acceleration").GetComponent<UISlider>();
            slider.value = num;
        }
        private void updateHandlingSlider(float num)
        {
            GameObject blackboard = this.transform.Find("OtherUI/Scroll View/UIWrap Content/FarLayer/Blackboard").gameObject;
            UISlider slider = blackboard.transform.Find("Slid_Handling").GetComponent<UISlider>();
            slider.value = num;
        }
        private void updateBrakingSlider(float num)
        {
            GameObject blackboard = this.transform.Find("OtherUI/Scroll View/UIWrap Content/FarLayer/Blackboard").gameObject;
            UISlider slider = blackboard.transform.Find("Slid_Breaking").GetComponent<UISlider>();
            slider.value = num;
        }
        /// <summary>
        /// Sets only the body sprite from the server image name, used for cars the player does not
        /// own.
        /// </summary>
        public void LocalCarData(int id)
        {
            CarSeverData carSeverData = CInstance<DataManager>.GetInstance().read.GetCarSeverDataByID(id);

            SetBodySprite(carSeverData.imgName);
        }
		public void SetBodySprite(string sprname)
		{
			// GetSpriteByName returns null for an unknown name, which leaves the body with no
			// sprite.
			BodySprite.sprite2D = GetSpriteByName(sprname);
		}

		public void SetWeaponSprite(string sprname)
		{
			WeaponSprite.sprite2D = GetSpriteByName(sprname);
		}

        /// <summary>
        /// Linear search over CarSprArray; returns the first sprite whose name matches exactly, or
        /// null if none does.
        /// </summary>
        public Sprite GetSpriteByName(string name)
        {
            foreach (Sprite spr in CarSprArray)
            {
                if (spr.name == name)
                {
                    return spr;
                }
            }
            return null;
        }
        /// <summary>
        /// Called through BodySprite's onRender with the material being drawn; writes bodyHue to
        /// the shader's "_Hue" float.
        /// </summary>
        public void SetBodyMaterialValue(Material mat)
        {
            if (mat != null)
            {
                mat.SetFloat("_Hue", bodyHue);
            }
        }

		public void DestroySecondChild(){
			Transform secondPanel=CInstance<GameManager>.GetInstance()._panelSecond.transform;
			// Unity's Destroy is deferred to the end of the frame, so childCount stays constant
			// during the loop and every child is reached by index.
			for (int i = 0; i < secondPanel.childCount; i++) {
				Destroy(secondPanel.GetChild(i).gameObject);
			}
		}


}
