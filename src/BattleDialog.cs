/*
 * Confirmation popup for a paid battle item. Show looks up the shop record for shopId, turns on
 * the one icon panel that matches that id and prints the price. Start binds the two buttons: yes
 * runs OnClickYesFunc, and no runs onClickNoFunc and then closes the popup. shopId must be set
 * before Show is called.
 */
using UnityEngine;

	public class BattleDialog : UIBase {
        //道具ID为"300006"	补给空投道具
        //300007	换弹秒换
        //300008	复活
        //300009	武器
        //300005	收费直接换车

        public string shopId;

        public GameObject yesBtn;
        public GameObject noBtn;

        public UILabel lab_num;

        public GameObject support;
        public GameObject bullet;
        public GameObject revive;
        public GameObject weapon;
        public GameObject car;
        public VoidDelegate OnClickYesFunc;
        public VoidDelegate onClickNoFunc;

		/// <summary>
		/// Leaves the popup open, so closing after a yes is up to the caller's callback.
		/// </summary>
		private void clickYes(GameObject go)
		{
            if (OnClickYesFunc != null)
            {
                OnClickYesFunc();
            }
		}

		private void clickNo(GameObject go)
		{
			if(onClickNoFunc != null){
			onClickNoFunc();
			}
			Close();
		}

        public void Show()
        {
            // int.Parse throws if shopId is not numeric, so shopId must be a plain number string.
            ShopData data = CInstance<DataManager>.GetInstance().read.GetShopByID(int.Parse(shopId));
            // For a known id exactly one of the five panels is shown; any other id leaves every
            // panel as it was.
            if (shopId == "300006")
            {
                support.SetActive(true);
                bullet.SetActive(false);
                revive.SetActive(false);
                weapon.SetActive(false);
                car.SetActive(false);
            }
            else if (shopId == "300007")
            {
                support.SetActive(false);
                bullet.SetActive(true);
                revive.SetActive(false);
                weapon.SetActive(false);
                car.SetActive(false);
            }
            else if (shopId == "300008")
            {
                support.SetActive(false);
                bullet.SetActive(false);
                revive.SetActive(true);
                weapon.SetActive(false);
                car.SetActive(false);
            }
            else if (shopId == "300009")
            {
                support.SetActive(false);
                bullet.SetActive(false);
                revive.SetActive(false);
                weapon.SetActive(true);
                car.SetActive(false);
            }
            else if (shopId == "300005")
            {
                support.SetActive(false);
                bullet.SetActive(false);
                revive.SetActive(false);
                weapon.SetActive(false);
                car.SetActive(true);
            }

            // The price is costCount divided by 100 with the 元 suffix, so a cost of 600 shows 6元.
            lab_num.text = (data.costCount / 100).ToString() + "元";
        }

		void Start () {			
			UIEventListener.Get (yesBtn).onClick = clickYes;
			UIEventListener.Get (noBtn).onClick = clickNo;
		}

		void Update () {
		
		}
	}
