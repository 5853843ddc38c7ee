/*
 * Purchase confirmation dialog. Start binds _button to ButtonOK, which only runs OnClickColseFunc,
 * and binds _confirm to ConfirmBtn, which reads PayCode. An empty code does nothing, a positive
 * number starts a payment through the U8 SDK built from the shop record for shopId, and zero or
 * less finishes at once by running OnClickOKFunc. SetBuyType shows the price and
 * DisplayActiveImage hides the promotional images.
 */
using UnityEngine;

    public class UIDialog : UIBase
    {
        public VoidDelegate OnStartFunc;
        public VoidDelegate OnUpdateFunc;
        public VoidDelegate OnClickColseFunc;
        public VoidDelegate OnClickOKFunc;
        public UISprite itemImage;

        public GameObject cheShen;
        public GameObject monthCard;
        public GameObject yiMao;

        public string shopId;
        public string dxPayCode;
        public string mgPayCode;
        public string ltPayCode;
        public string ydPayCode;

        public UILabel _label;
        public string PayCode;
        public GameObject _button;
        public UILabel _btnLabel;
        public GameObject _confirm;

        public GameObject RMBGameObject;
        public GameObject GoldGameObject;

        void Start()
        {
            UIEventListener.Get(_button).onClick = ButtonOK;
            // The button gets a collider and a UIButton if they are missing, so it can receive
            // NGUI clicks and button feedback.
            LsTools.ButtonAddBoxCollider(_button);
            if (_confirm)
            {
                UIEventListener.Get(_confirm).onClick = ConfirmBtn;
            }
            if (!_button.GetComponent<UIButton>())
            {
                _button.AddComponent<UIButton>();
            }         
        }

        public void SetBuyType(bool isRMB, float money)
        {
            if (isRMB)
            {
                //人民币购买
                if (RMBGameObject != null)
                {
                    RMBGameObject.SetActive(true);
                    // Money is in hundredths: 600 shows as 6 and 650 as 6.5.
                    float cost = money / 100f;
                    RMBGameObject.transform.Find("Lab_number").GetComponent<UILabel>().text = cost + "";                  
                }

                if (GoldGameObject != null)
                {
                    GoldGameObject.SetActive(false);
                }
            }
            else
            {
                //金币购买
                if (RMBGameObject != null)
                {
                    RMBGameObject.SetActive(true);
                    float cost = money / 100f;
                    RMBGameObject.transform.Find("Lab_number").GetComponent<UILabel>().text = cost + "";
                    GoldGameObject.SetActive(false);
                }
            }
        }


        /// <summary>
        /// Runs the caller's per-frame hook while the dialog exists.
        /// </summary>
        void Update()
        {
            if (OnUpdateFunc != null)
            {
                OnUpdateFunc();
            }
        }
        void ButtonOK(GameObject go)
        {
            if (OnClickColseFunc != null)
            {
                OnClickColseFunc();
            }
        }

        void ConfirmBtn(GameObject go)
        {
            Debug.Log("pay code " + PayCode);

            // int.Parse below throws on a code that is not a whole number.
            if (PayCode == string.Empty || PayCode == null)
            {
                return;
            }

            if (int.Parse(PayCode) > 0)
            {
                OnPayClick();
            }
            else
            {
                FinishPay();
            }
        }


        public void FinishPay()
        {
            if (OnClickOKFunc != null)
            {
                OnClickOKFunc();
            }
        }

        void OnPayClick()
        {
            U8PayParams U8payParam = new U8PayParams();
            // shopId must be numeric and present in the shop data for the name and price lookups.
            U8payParam.productName = CInstance<DataManager>.GetInstance().read.GetShopByID(int.Parse(shopId)).name;
            U8payParam.productId = shopId;
            DCConfigParams.update();
            // price is the raw costCount, the same value BattleDialog divides by 100 for display.
            U8payParam.price = CInstance<DataManager>.GetInstance().read.GetShopByID(int.Parse(shopId)).costCount;
            U8payParam.payMode = 1;
            // Each carrier's pay code goes in its own field, taken from the dialog's serialized
            // strings.
            U8payParam.egameCode = dxPayCode;
            U8payParam.meegoCode = mgPayCode;
            U8payParam.unicomCode = ltPayCode;
            U8payParam.mmCode = ydPayCode;
            U8SDKInterface.Instance.Pay(U8payParam);
        }

        /// <summary>
        /// Any payment result, success or not, ends in FinishPay.
        /// </summary>
        void OnPayResult(U8PayResult data)
        {
            FinishPay();
        }

        /// <summary>
        /// 调用些方法判断是否显示车神界面
        /// </summary>
        public void DisplayActiveImage()
        {
            // Each image is hidden only if it is assigned, so unassigned slots are skipped.
            if (cheShen != null)
            {
                cheShen.SetActive(false);
            }

            if (monthCard != null)
            {
                monthCard.SetActive(false);
            }

            if (yiMao != null)
            {
                yiMao.SetActive(false);
            }
        }
    }
