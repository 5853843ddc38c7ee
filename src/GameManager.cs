/*
 * Central controller that persists across scenes and owns the NGUI layer panels, background music,
 * purchases and a queued state machine. Callers enqueue a state with optional JSON and an optional
 * callback. Once the startup splash fades, a coroutine takes one state per frame, calls the public
 * method named after it, gives the UI that method opened the state's data, and then runs the
 * callback. UI lives in stacked slots (main, second, third, dialog, plus guidance and loading),
 * and closing a lower slot also closes those above it. Purchases store callbacks per shop id, call
 * the payment SDK, and run the stored success callback when the SDK reports success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using LitJson;
using DataEye;
using System;
using System.Reflection;


/// <summary>
/// Reached through CInstance&lt;GameManager&gt;.GetInstance(). Awake keeps this object and the UI
/// root alive across loads, so the fields below carry over between the Main and BattleField scenes.
/// </summary>
public class GameManager : CInstance<GameManager>
{
    public const string IPathPrefab = "Prefabs/";
    public const string IPathUiPrefab = "Prefabs/UI/";


    private UIMainMenu _menu;

    /// <summary>
    /// Found lazily under the current main UI, inactive children included. The cache is searched
    /// again whenever it is null or its object was destroyed, so it follows a rebuilt main UI. It
    /// yields null when the current main UI has no UIMainMenu, and addPaySuccessReward relies on
    /// one being there.
    /// </summary>
    private UIMainMenu menu
    {
        get
        {
            if (_menu == null)
            {
                _menu = CInstance<GameManager>.GetInstance().uiMain.GetComponentInChildren<UIMainMenu>(true);
            }
            return _menu;
        }
    }

    public int targetFrameRate = 60;
    public GameObject _uiRoot;
    public GameObject _panelBg;
    public GameObject _panelMain;
    public GameObject _panelSecond;
    public GameObject _panelThird;
    public GameObject _panelGuidance;
    public GameObject _panelDialog;
    public GameObject _panelLoading;
    public GameObject uiPayDialog;
    public Camera _uiCamera;        // UI摄像机
    public UISprite _uiBg;
    /// <summary>
    /// Runtime-only references to the instance shown in each layer. The Show methods set them, and
    /// the Close methods test them to decide which higher layers to close as well.
    /// </summary>
    [System.NonSerialized]
    public GameObject uiMain;        // 当前显示的主UI
    [System.NonSerialized]
    public GameObject uiSecond;      // 当前显示的二级UI
    [System.NonSerialized]
    public GameObject uiThird;
    [System.NonSerialized]
    public GameObject uiGuidance;
    [System.NonSerialized]
    public GameObject uiDialog;      // 当前显示的弹出UI
    [System.NonSerialized]
    public GameObject uiLoading;
    /// <summary>
    /// ResetShowLayer sets this and coGameState clears it before each handler. After a handler it
    /// holds the last UI shown during that handler, if any.
    /// </summary>
    public GameObject newShowUI;
    public AudioSource BGM;
    [SerializeField]
    private GameConfig _config;
    /// <summary>
    /// Pending states in the order they were added, each paired with the JSON its handler receives.
    /// </summary>
    private Queue<GameStateObj> gameStateQueue = new Queue<GameStateObj>();
	/// <summary>
	/// Optional callbacks keyed by the queued state object. Each one runs once after its handler
	/// and is then removed.
	/// </summary>
	private Dictionary<GameStateObj, StateCallBackFunc> stateFuncDict = new Dictionary<GameStateObj, StateCallBackFunc>();
    public GameState _curGameState = GameState.EGameStateNull;
    /// <summary>
    /// Gets the state being left each time a new one is handled; nothing in this class pops it.
    /// </summary>
    public Stack<GameState> oldStateStack = new Stack<GameState>();
    /// <summary>
    /// One slot for the shop id of the purchase in progress. Starting another purchase overwrites
    /// it, and both the payment result and the popup buttons read it.
    /// </summary>
    private int currentShopId;
    public bool isUseNetwork = true;
    /// <summary>
    /// Serialized, so a value set in the inspector replaces this default. It is read once, by
    /// coLoadSecret after the splash fade.
    /// </summary>
    [SerializeField] private string secretUrl = "http://203.0.113.10/VersionControl.txt";

    /// <summary>
    /// Shared across the loading actions of a battle load: one action starts the async load, and
    /// the finish callback lets the scene activate.
    /// </summary>
    private AsyncOperation battleSceneLoad;
    // 通过商品id购买商品、需要传入商品的 ID ，以及成功和失败后的回调
    public void BuyByProductId(int id, VoidDelegate successCallback = null, VoidDelegate failedCallback = null)
    {
        // OnPayResult finds the callbacks through this field rather than through its own argument,
        // so it must be set before the SDK is called.
        currentShopId = id;
        addPayCallback(id, successCallback, failedCallback);
        SDKPay(id);
    }

    /// <summary>
    /// One entry per shop id; registering the same id again replaces the earlier callbacks.
    /// </summary>
    private Dictionary<int, SDKPayStruct> payCallback = new Dictionary<int, SDKPayStruct>();

    /// <summary>
    /// Stores the caller's callbacks, but when no success callback is given the entry is rebuilt
    /// with addPaySuccessReward and no failure callback. For example, EGameStateByProduct buying
    /// shop 3 with no callbacks maps 3 to the default reward.
    /// </summary>
    private void addPayCallback(int id, VoidDelegate successCallback, VoidDelegate failedCallback)
    {
        {
            SDKPayStruct sdk = new SDKPayStruct();
            sdk.successCallback = successCallback;
            sdk.failedCallback = failedCallback;
            payCallback[id] = sdk;
        }
        if (successCallback == null)
        {
            SDKPayStruct sdk = new SDKPayStruct();
            sdk.successCallback = addPaySuccessReward;
            sdk.failedCallback = null;
            payCallback[id] = sdk;
        }
    }

    /// <summary>
    /// Unlike BuyByProductId, payment starts only after the player confirms in a popup, and the
    /// popup itself is opened later by the state machine.
    /// </summary>
    public void BuyByProductIdDialog(int id, VoidDelegate successCallback = null, VoidDelegate failedCallback = null)
    {
        currentShopId = id;
        // The popup is closed on success by adding to the caller's callback. The combined delegate
        // is never null, so addPayCallback stores it as given.
        successCallback += () =>
          {
              BattleDialog comp = uiDialog.GetComponent<BattleDialog>();
              if (comp != null)
              {
                  comp.Close();
              }
          };
        addPayCallback(id, successCallback, failedCallback);
        JsonData json = new JsonData();
        json["ShopId"] = id;
        // 设置购买的状态 ， 在稍后状态机会调到UISDO 弹框购买。
        CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateBattleDialog, json, _BattleDialogCallbackFunc);
    }

    /// <summary>
    /// The state argument is ignored and is always 0. Yes starts payment for currentShopId. No runs
    /// the stored failure callback, if any, and drops the entry so that no success callback remains
    /// for that id.
    /// </summary>
    private void _BattleDialogCallbackFunc(int state)
    {
        BattleDialog comp = uiDialog.GetComponent<BattleDialog>();
        comp.OnClickYesFunc = () => { SDKPay(currentShopId); };
        comp.onClickNoFunc = () =>
        {
            if (payCallback.ContainsKey(currentShopId))
            {
                if (payCallback[currentShopId].failedCallback != null)
                {
                    payCallback[currentShopId].failedCallback();
                }
                payCallback.Remove(currentShopId);
            }
        };
    }

    // 返回计费模式。返回0是屏蔽计费，1是正常模式（有付费敬请期待）
    public int GetGameMode()
    {
        // The value is resolved as a per-channel key first, then the global key, then 1. Example:
        // channel 7 reads "gamemode_7"; if that is missing it takes "gamemode"; if both are
        // missing the result is 1.
        DCConfigParams.update();
        int mode = DCConfigParams.getParameterInt("gamemode", 1);
        int localChannel = CInstance<DataManager>.GetInstance().channel;
        string flag = "gamemode_" + localChannel;
        int mMode = DCConfigParams.getParameterInt(flag, mode);
        return mMode;
    }
    // 调用SDK支付 传入商品ID
    private void SDKPay(int shopId)
    {
        // The request is filled from the shop table row for this id. The id is sent as text, the
        // price is the row's costCount, and the four code fields are copied from the row's
        // matching fields. Every read repeats the lookup, so a row must exist for the id.
        U8PayParams data = new U8PayParams();
        data.productName = CInstance<DataManager>.GetInstance().read.GetShopByID(shopId).name;
		
		data.productId=shopId+"";
		DCConfigParams.update();
		
        data.price = CInstance<DataManager>.GetInstance().read.GetShopByID(shopId).costCount;
        data.payMode = 1;
        data.egameCode = CInstance<DataManager>.GetInstance().read.GetShopByID(shopId).dxPayCode;
        data.meegoCode = CInstance<DataManager>.GetInstance().read.GetShopByID(shopId).mgPayCode;
        data.unicomCode = CInstance<DataManager>.GetInstance().read.GetShopByID(shopId).ltPayCode;
        data.mmCode = CInstance<DataManager>.GetInstance().read.GetShopByID(shopId).ydPayCode;

        // 调用 U8SDK 支付
        U8SDKInterface.Instance.Pay(data);
    }

    // 支付结果， 处理客户端的支付完成后的逻辑。 游戏数据。
    private void OnPayResult(U8PayResult data)
    {
        // The SDK result is not read. The entry belongs to the most recently started purchase, and
        // it is removed only when it had a success callback to run.
        if (payCallback.ContainsKey(currentShopId))
        {
            if (payCallback[currentShopId].successCallback != null)
            {
                payCallback[currentShopId].successCallback();
                payCallback.Remove(currentShopId);
            }
        }
    }

    /// <summary>
    /// Default success handler. It reports the payment and the purchase to analytics, then grants
    /// the first shop item's costCount as money for shop type 2 or gold for type 1; other types
    /// grant nothing. The balance reported is the current one plus the count, e.g. 500 money and a
    /// 100 pack reports 600.
    /// </summary>
    private void addPaySuccessReward()
    {
        ShopData shopData = CInstance<DataManager>.GetInstance().read.GetShopByID(currentShopId);
        int money = shopData.costCount;
        int count = shopData.ShopItem[0].costCount;
        int type = shopData.shopType;
        // The current Unix time in seconds, as a string, serves as the order id passed to the
        // payment report.
        string str = GetCurrentTimeStamp().ToString();
        DCVirtualCurrency.paymentSuccess(str, string.Empty, money, "CNY", "CMMSDK");
        DCEvent.onEvent("buy", CInstance<DataManager>.GetInstance().read.GetShopByID(currentShopId).name);
        if (type == 2)
        {
            DCCoin.gain("充值", "美元", count, CInstance<DataManager>.GetInstance().playerData.money + count);
            menu.setAddMoney(count, string.Empty);
        }
        else if (type == 1)
        {
            DCCoin.gain("充值", "金砖", count, CInstance<DataManager>.GetInstance().playerData.gold + count);
            menu.setAddGold(count, string.Empty);
        }
    }
    // 获得当前的时间戳
    public static long GetCurrentTimeStamp()
    {
        // Ticks count 100-nanosecond units, so dividing the difference from the epoch by
        // 10,000,000 gives whole seconds. One day past the epoch is 864,000,000,000 ticks, which
        // gives 86,400.
        DateTime dtStart = new DateTime(1970, 1, 1);
        return (DateTime.UtcNow.Ticks - dtStart.Ticks) / 10000000;
    }

    // 输入链接。解析 防沉迷 游戏在线 链接
    IEnumerator coLoadSecret(string url)
    {
        // 1 先 等待 三秒钟  
        yield return new WaitForSecondsRealtime(3);

        // The wait above uses real time, so a timeScale of 0 does not delay it. A failed request
        // or any state other than "1" is ignored. A success queues the link dialog with the whole
        // JSON, which must then carry "text" and "url".
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            JsonData json = JsonMapper.ToObject(www.text);
            // 成功状态机
            if (json["state"].ToString().Equals("1"))
            {
                AddGameState(GameState.EGameStateDiaglgSecretUrl, json);
            }
        }
    }
    void Awake()
    {
        Debug.Log("GM Awake ");
        // Any field left empty in the inspector is found by object name below, so the scene must
        // contain objects with exactly these names.
        Application.targetFrameRate = targetFrameRate;
        if (!_uiRoot)
        {
            _uiRoot = GameObject.Find("UI_Root");
        }
        if (!_panelBg)
        {
            _panelBg = GameObject.Find("Panel_Bg");
        }
        if (!_panelMain)
        {
            _panelMain = GameObject.Find("Panel_Main");
        }

        if (!_panelSecond)
        {
            _panelSecond = GameObject.Find("Panel_Second");
        }

        if (!_panelThird)
        {
            _panelThird = GameObject.Find("Panel_Third");
        }

        if (!_panelGuidance)
        {
            _panelGuidance = GameObject.Find("Panel_Guidance");
        }

        if (!_panelDialog)
        {
            _panelDialog = GameObject.Find("Panel_Dialog");
        }

        if (!_panelLoading)
        {
            _panelLoading = GameObject.Find("Panel_Loading");
        }
        if (!_uiBg)
        {
            _uiBg = LsTools.GetComponentInChildByPath<UISprite>(_panelBg, "bg");
        }

        if (!_uiCamera)
        {
            _uiCamera = LsTools.GetComponentInChildByPath<Camera>(_uiRoot, "UI_Camera");
        }

        // Music plays through an AudioSource on this object, added when none was assigned, and it
        // always loops.
        if (!BGM)
        {
            BGM = this.gameObject.AddComponent<AudioSource>();
        }
        BGM.loop = true;

        // The UI root is kept with this object because the layer panels and all shown UI live
        // under it. Then every layer is emptied and the background hidden, so startup begins with
        // a blank screen.
        DontDestroyOnLoad(this.gameObject);
        DontDestroyOnLoad(_uiRoot);

        // 关闭所有UI
        CloseAllUI();
        Debug.Log("screen: " + LsTools.RealScreenSize());
    }

    void Start()
    {
        Debug.Log("GM Start");
        // U8初始化
        Loom.Initialize();
        // The SDK is set up and its success hook bound before any purchase can start. The channel
        // id it reports is stored in DataManager, where GetGameMode reads it.
        U8SDKInterface.Instance.Init();
        U8SDKCallback.InitCallback();
        if (U8SDKInterface.Instance.IsSuportLogin())
        {
            U8SDKInterface.Instance.Login();
        }
        U8SDKInterface.Instance.OnPaySuc = new U8SDKInterface.PaySucHandler(OnPayResult);
        CInstance<DataManager>.GetInstance().channel = U8SDKInterface.Instance.GetChannelId();
        Debug.Log(" -------------------------init ");
        DCAgent.getInstance().initWithAppIdAndChannelId("YOUR_DATAEYE_APP_ID", "20001");
        DCEvent.onEvent("login");
        // The update callback is named by object name and method string, so renaming this object
        // or updateSuccess breaks the link.
        DCConfigParams.setUpdateCallBack(gameObject.name, "updateSuccess");
        DCConfigParams.update();

        // Both coroutines run on their own timers; the state machine itself waits for the splash
        // fade in changeAlph.
        StartCoroutine(ShowCounsel());
        StartCoroutine(ShowLog());
    }
    private IEnumerator ShowLog()
    {
        // Waits five scaled seconds, then creates the debug tool only when the remote showLog
        // equals 1. The default of 10 leaves it off.
        yield return new WaitForSeconds(5);

        int showLog = DCConfigParams.getParameterInt("showLog", 10);
        if (showLog == 1)
        {

            GameDebug.getInstance();

        }
    }
    private IEnumerator ShowCounsel()
    {
        // The splash is placed on the main panel and is not destroyed here. The first ShowMainUI
        // empties that panel and removes it along with everything else there.
        GameObject counsel = Resources.Load(@"Prefabs/UI/UI-counsel") as GameObject;
        counsel = NGUITools.AddChild(_panelMain, counsel);
        yield return new WaitForSeconds(3);
        StartCoroutine(changeAlph(counsel));

    }

    IEnumerator changeAlph(GameObject counsel)
    {

        // Alpha drops by 0.01 per frame until it falls below zero, about 100 frames from full
        // opacity. After a further half second, everything that must wait for the splash starts.
        UISprite mySprite = counsel.GetComponent<UISprite>();

        while (true)
        {

            mySprite.alpha = mySprite.alpha - 0.01f;
            if (mySprite.alpha < 0f)
            {
                break;
            }
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);
        CInstance<DataManager>.GetInstance();
        //状态机开始检测
        StartCoroutine(coGameState());
        //链接状态机开始检测
        StartCoroutine(coLoadSecret(secretUrl));

        // First state: EGameStateStart loads the Main scene and queues the login screen.
        AddGameState(GameState.EGameStateStart);
    }

    public void updateSuccess(string msg)
    {
        // Receives a status message from the remote parameter update; the message is only logged.
        Debug.Log(" -------------------------msg:" + msg);
        if (msg.Equals(DCConfigParams.DATAEYE_CONFIG_PARAMS_UPDATE_COMPLETE))
        {
        }
    }
    public void StopBGM()
    {
        if (BGM)
        {
            BGM.Stop();
        }
    }
    public void PlayBGM(AudioClip clip)
    {
        // The current track is stopped before the clip is swapped, so the new clip plays from its
        // start.
        StopBGM();
        BGM.clip = clip;
        BGM.Play();
    }
    public void changeValueMusic(float  value)
    {
        BGM.volume = value;
    }
    public void PlayBGM(string path)
    {
        // The clip comes from Resources by path; a path with no AudioClip gives a null clip
        // through the as cast.
        AudioClip clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
        PlayBGM(clip);
    }

    public void PauseBGM()
    {
        BGM.Pause();
    }
    public void ResumeBGM()
    {
        if (!BGM.isPlaying)
        {
            BGM.Play();
        }
    }

    public GameConfig GetConfig()
    {
        return _config;
    }

    void Update()
    {
    }

    void OnGUI()
    {
    }

    void OnEnable()
    {
        Debug.Log("OnEnable");
    }
    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            Debug.Log("游戏暂停 一切停止");
        }
        else
        {
            Debug.Log("游戏开始  万物生机");
        }
    }
    void OnApplicationQuit()
    {
        // This also ends the state loop and any pending splash or link coroutine started by this
        // object.
        StopAllCoroutines();
        Debug.Log("OnApplicationQuit");
    }


    /// <summary>
    /// Both shorter overloads forward to the full one with null data and no callback.
    /// </summary>
    public void AddGameState(GameState gameState)
    {
        AddGameState(gameState, null);
    }
    public void AddGameState(GameState gameState, JsonData mResponseData)
    {
		AddGameState(gameState, mResponseData, null);
    }
    /// <summary>
    /// This only enqueues. Nothing runs until coGameState reaches the entry on a later frame, in
    /// the order added, so a state added from inside a handler runs after every state already
    /// waiting.
    /// </summary>
    public void AddGameState(GameState gameState, JsonData mResponseData, StateCallBackFunc func)
    {
        Debug.Log("Add GameState:" + gameState);
        var state = new GameStateObj(gameState, mResponseData);
        gameStateQueue.Enqueue(state);
		// With no callback nothing is stored, and the lookup after the handler finds no entry.
		if (func != null) {
			stateFuncDict.Add (state, func);
		}
    }

    protected IEnumerator coGameState()
    {
        while (true)
        {
            // At most one state is handled per frame, because the loop ends with a one-frame yield
            // either way.
            if (gameStateQueue.Count > 0)
            {
                oldStateStack.Push(_curGameState);
                var obj = gameStateQueue.Dequeue();
                // Cleared so that only a UI shown during this handler gets data and BeforAwake
                // below.
                newShowUI = null;
                string methodName = obj.state.ToString();
                Debug.Log("do state : " + methodName);
                // Handlers are found by name: the enum name must match a public method of this
                // class that takes exactly one JsonData, e.g. EGameStateMenu runs
                // EGameStateMenu(JsonData). A missing handler is only logged, yet the callback
                // still runs and the current state still changes.
                MethodInfo methodinfo = this.GetType().GetMethod(methodName,
                    new System.Type[] { typeof(JsonData) });
                if (methodinfo == null)
                {
                    Debug.Log("gm method is null or not publish : ()" + methodName);
                }
                else
                {
                    methodinfo.Invoke(this, new object[] { obj.data });
                }
                //状态处理
                //前置初始化
                if (newShowUI != null)
                {
                    // Every UIBase under the new UI receives the state's data unless it already
                    // has some, then gets BeforAwake, so handlers can pass data to prefabs without
                    // touching them.
                    UIBase[] uis = newShowUI.GetComponentsInChildren<UIBase>();
                    for (int i = 0; i < uis.Length; i++)
                    {                        
                        //如果没有数据，则数据赋值
                        if (uis[i]._data == null)
                        {
                            uis[i]._data = obj.data;
                        }
                        uis[i].BeforAwake();
                    }
                }
				// Callbacks run after the handler and after the UI is primed, and always receive
				// 0.
				if (stateFuncDict.ContainsKey (obj)) {
					stateFuncDict [obj] (0);
					stateFuncDict.Remove (obj);
				}
                // The current state changes last, so handlers still see the state being left in
                // _curGameState.
                _curGameState = obj.state;
            }
            yield return 0;
        }
    }



    /// <summary>
    /// 战斗结束。。。
    /// </summary>
    /// <param name="data"></param>
    public void EGameStateBattleClearing(JsonData data)
    {
        // Shows the result screen as a second-level UI and makes the background visible again
        // after CloseAllUI hid it.
        if (ShowSecondUI("Prefabs/UI/BattleFieldFinishUI"))
        {
            SetHideBg(false);
        }
    }

    /// <summary>
    /// 退出战斗 回到选关
    /// </summary>
    /// <param name="data"></param>
    public void EGameStateExitToChooseLevel(JsonData data)
    {

        // Returns to Main behind the loading screen. The data must contain "name". When loading
        // finishes, the menu is queued, then the level list for ENDLESS_MODE or the challenge map
        // for CHALLENGE_MODE.
        if (ShowLoading("Prefabs/UI/UILoading"))
        {
            UILoading ui = uiLoading.GetComponent<UILoading>();
            ui.AddAction(delegate
            {
            });
            ui.AddAction(delegate
            {

                SceneManager.LoadSceneAsync("Main");
            });
            // Time is set back to 1 here because GamePause can leave timeScale at 0 during a
            // battle.
            ui.OnStartFunc = delegate
            {
                // 恢复动作
                Time.timeScale = 1;
                // 关闭主场景显示
                CloseMainUI();
            };
            ui.OnFinishCallBack = delegate
            {
                AddGameState(GameState.EGameStateMenu);
                if (data["name"].ToString() == "ENDLESS_MODE")
                {
                    CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateLevel);
                }
                else if (data["name"].ToString() == "CHALLENGE_MODE")
                {
                    CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateotherMode);
                }
            };
        }
    }
    /// <summary>
    /// 退出战斗 回到主场景 挖矿
    /// </summary>
    /// <param name="data"></param>
    public void EGameStateExitFight(JsonData data)
    {
        if (ShowLoading("Prefabs/UI/UILoading"))
        {
            UILoading ui = uiLoading.GetComponent<UILoading>();
            ui.AddAction(delegate
            {
                Debug.Log("loading action 3");
                SceneManager.LoadSceneAsync("Main");
            });
            ui.OnStartFunc = delegate
            {
                // 恢复动作
                Time.timeScale = 1;
                // 关闭主场景显示
                CloseMainUI();
            };
            ui.OnFinishCallBack = delegate
            {
                AddGameState(GameState.EGameStateMenu);
                // Here "name" is optional; without it only the menu is queued. INTENSIFY also
                // opens the garage.
                if (((IDictionary)data).Contains("name"))
                {
                    if (data["name"].ToString() == "ENDLESS_MODE")
                    {
                        CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateLevel);
                    }
                    else if (data["name"].ToString() == "CHALLENGE_MODE")
                    {
                        CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateotherMode);
                    }
                    else if (data["name"].ToString() == "INTENSIFY")
                    {
                        CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateCarStrengthen);
                    }
                }
            };
        }
    }


    //签到
    public void EGameDaily(JsonData data)
    {
        if (ShowSecondUI("Prefabs/UI/UI-active"))
        {
        }
    }
    //关于 
    public void EGameAbout(JsonData data)
    {
        if (ShowSecondUI("Prefabs/UI/UI-about"))
        {
        }
    }
    public void EGameStateStart(JsonData data)
    {
        Debug.Log("ls EGameStateStart");
        // Login is queued right away, so its handler runs on a following frame without waiting for
        // the scene load. The UI root survives the scene switch.
        SceneManager.LoadSceneAsync("Main");
        JsonData json = new JsonData(); json["test"] = "Login";
        AddGameState(GameState.EGameStateLogin, json);
    }
    public void EGameStateLogin(JsonData data)
    {
        if (ShowMainUI("Prefabs/UI/UILogin"))
        {
        }
    }

    public void EGameStateMenu(JsonData data)
    {
        if (ShowMainUI("Prefabs/UI/UI-Main"))
        {
        }
    }

    /// <summary>
    /// 加载主场景
    /// </summary>
    /// <param name="data"></param>
    public void EGameLoadingMenu(JsonData data)
    {
        Debug.Log("ls EGameLoadingMenu");
        // No scene is loaded here. The start hook clears the main UI and the finish hook queues
        // the menu.
        if (ShowLoading("Prefabs/UI/UILoading"))
        {
            UILoading ui = uiLoading.GetComponent<UILoading>();
            ui.AddAction(delegate
            {
                Debug.Log("loading action 1");
            });
            ui.AddAction(delegate
            {
                Debug.Log("loading action 2");
            });
            ui.OnStartFunc = delegate
            {
                CloseMainUI();
            };
            ui.OnFinishCallBack = delegate
            {
                AddGameState(GameState.EGameStateMenu);
            };
        }
    }



    //2016-10-12 购买商品
    public void EGameStateByProduct(JsonData data)
    {
        // The data must hold the shop id under "Data" in a form int.Parse accepts. No callbacks
        // are passed, so addPayCallback installs the default reward.
        int ShopId = int.Parse(data["Data"].ToString());
        BuyByProductId(ShopId);
    }

    public void EGameStateBattleDialog(JsonData data)
    {
        // With no data, an error is logged and the popup stays open without a shop id. Otherwise
        // the id is handed over as text.
        if (ShowDialog("Prefabs/UI/pop_window"))
        {
            BattleDialog battleDialog = uiDialog.GetComponent<BattleDialog>();
            if (data == null)
            {
                UnityEngine.Debug.LogError("调用 Battle Dialog 参数商店ID为空 ");
            }
            else
            {
                var shopId = data["ShopId"].ToString();
                battleDialog.shopId = shopId;
                battleDialog.Show();
            }
        }
    }
    public void EGameStateDiaglg(JsonData data)
    {
        // Generic message popup: the text comes from "Data", or reads "Error" when there is no
        // data, and the button only closes it.
        if (ShowDialog("Prefabs/UI/CommonDialog"))
        {
            UIDialog dialog = uiDialog.GetComponent<UIDialog>();
            if (data != null)
            {
                dialog._label.text = data["Data"].ToString();
            }
            else
            {
                dialog._label.text = "Error";
            }
            dialog._btnLabel.text = "确 定";
            dialog.OnClickColseFunc = () =>
            {
                dialog.Close();
            };
        }
    }
    public void EGameStateDiaglg2(JsonData data)
    {
        if (ShowDialog("Prefabs/UI/Dialog2"))
        {

            UIDialog dialog = uiDialog.GetComponent<UIDialog>();
            if (data != null)
            {
                // When "PayCode" is present, the data must also carry "ShopId" and the four code
                // keys. When DataManager's ShowPayDialog is false, the popup closes right after
                // being filled. Without PayCode, "-1" is stored and "Data" is still required.
                if (data.Keys.Contains("PayCode"))
                { 
                    dialog.PayCode = data["PayCode"].ToString();
                    dialog.shopId = data["ShopId"].ToString();
                    dialog.ltPayCode = data["ltPayCode"].ToString();
                    dialog.dxPayCode = data["dxPayCode"].ToString();
                    dialog.mgPayCode = data["mgPayCode"].ToString();
                    dialog.ydPayCode = data["ydPayCode"].ToString();
                    if (!CInstance<DataManager>.GetInstance().ShowPayDialog)
                    {
                        dialog.Close();
                    }
                }
                else
                {
                    dialog.PayCode = "-1";
                }
                dialog._label.text = data["Data"].ToString();
            }
            else
            {
                dialog._label.text = "Error";
            }
            dialog.OnClickColseFunc = () =>
            {
                dialog.Close();
            };
        }
    }


    public void EGameStateDiaglg3(JsonData data)
    {
        if (ShowDialog("Prefabs/UI/Dialog3"))
        {
            UIDialog dialog = uiDialog.GetComponent<UIDialog>();
            // Same filling as EGameStateDiaglg2 plus an active image.
            dialog.DisplayActiveImage();

            if (data != null)
            {
                if (data.Keys.Contains("PayCode"))
                {
                    dialog.PayCode = data["PayCode"].ToString();
                    dialog.shopId = data["ShopId"].ToString();
                    dialog.ltPayCode = data["ltPayCode"].ToString();
                    dialog.dxPayCode = data["dxPayCode"].ToString();
                    dialog.mgPayCode = data["mgPayCode"].ToString();
                    dialog.ydPayCode = data["ydPayCode"].ToString();
                    // Once PayCode is present, "activeTag" is required: cheshen, monthCard or
                    // yiMao turns on the matching object, and any other value turns none on.
                    if (data["activeTag"].ToString().Equals("cheshen"))
                    {
                        dialog.cheShen.SetActive(true);
                    }
                    else if (data["activeTag"].ToString().Equals("monthCard"))
                    {
                        dialog.monthCard.SetActive(true);
                    }
                    else if (data["activeTag"].ToString().Equals("yiMao"))
                    {
                        dialog.yiMao.SetActive(true);
                    }
                    if (!CInstance<DataManager>.GetInstance().ShowPayDialog)
                    {
                        dialog.Close();
                    }
                }
                else
                {
                    dialog.PayCode = "-1";
                }
                dialog._label.text = data["Data"].ToString();
            }
            else
            {
                dialog._label.text = "Error";
            }
            dialog.OnClickColseFunc = () =>
            {
                dialog.Close();
            };
        }
    }
    //系统设置 
    public void EGameSystemSet(JsonData data)
    {
        if (ShowSecondUI("Prefabs/UI/UI-Set"))
        {
        }
    }
    //录入网址
    public void EGameStateDiaglgSecretUrl(JsonData data)
    {
        if (ShowDialog("Prefabs/UI/CommonDialog"))
        {
            UIDialog dialog = uiDialog.GetComponent<UIDialog>();
            // The label shows "text" and the button opens "url" before closing. With no data the
            // dialog closes at once.
            if (data != null)
            {
                dialog._label.text = data["text"].ToString();
            }
            else
            {
                dialog.Close();
            }
            dialog._btnLabel.text = "确 定";
            dialog.OnClickColseFunc = () =>
            {
                UnityEngine.Application.OpenURL(data["url"].ToString());
                dialog.Close();
            };
        }
    }

    //其他模式 
    public void EGameStateotherMode(JsonData data)
    {
        if (ShowSecondUI("Prefabs/UI/UI-map"))
        {
            // The Challenge behaviour is added at runtime to the map UI rather than carried by the
            // prefab.
            uiSecond.AddComponent<Challenge>();
        }
    }

    public void AgainLevel(JsonData data)
    {
        // Restarts a battle by adding actions that load Main, load battle prefabs and config,
        // start BattleField with activation held back, and show the battle UI. The scene switches
        // only in the finish callback.
        if (ShowLoading("Prefabs/UI/UILoading"))
        {
            UILoading ui = uiLoading.GetComponent<UILoading>();
            ui.AddAction(delegate
            {
                Debug.Log("loading action 3");
                SceneManager.LoadSceneAsync("Main");
            });

            ui.OnStartFunc = delegate
            {
                // 恢复动作
                Time.timeScale = 1;
                // 关闭主场景显示
                CloseMainUI();
            };
            ui.AddAction(delegate
            {
                Debug.Log("Load__");
                CInstance<BattleFieldManager>.GetInstance().LoadBattlePrefabsAndConfig();
            });
            ui.AddAction(delegate
            {
                Debug.Log("Load__");
                battleSceneLoad = SceneManager.LoadSceneAsync("BattleField");
                // While allowSceneActivation is false, the async load stops short of switching
                // scenes; the finish callback sets it to true.
                battleSceneLoad.allowSceneActivation = false;
            });
            ui.AddAction(delegate
            {
                Debug.Log("Load__");
                ShowMainUI("Prefabs/UI/BattleFieldMainUI");
            });


            ui.OnFinishCallBack = delegate
            {
                Debug.Log("Load__");
                battleSceneLoad.allowSceneActivation = true;
            };
        }
    }

    //战斗开始
    public void EGameStateBattle(JsonData data)
    {
        // Same battle load as AgainLevel but without reloading Main. The music is stopped and the
        // main UI closed inside the first action.
        if (ShowLoading("Prefabs/UI/UILoading"))
        {
            CInstance<DataManager>.GetInstance().canShowGameDaily = true;
            UILoading ui = uiLoading.GetComponent<UILoading>();
            ui.AddAction(delegate
            {
                CInstance<GameManager>.GetInstance().StopBGM();
                CloseMainUI();
            });
            ui.AddAction(delegate { CInstance<BattleFieldManager>.GetInstance().LoadBattlePrefabsAndConfig(); });
            ui.AddAction(delegate
            {
                battleSceneLoad = SceneManager.LoadSceneAsync("BattleField");
                battleSceneLoad.allowSceneActivation = false;
            });
            ui.AddAction(delegate
            {
                ShowMainUI("Prefabs/UI/BattleFieldMainUI");
            });
            ui.OnFinishCallBack = delegate
            {

                battleSceneLoad.allowSceneActivation = true;
            };

        }
    }

    //失败
    public void EGameStateFinal(JsonData data)
    {
        if (ShowSecondUI("Prefabs/UI/UI-Fail"))
        {
        }
    }

    //车库
    public void EGameStateCarStrengthen(JsonData data)
    {
		if (ShowSecondUI("Prefabs/UI/UI-Carport"))
		{
			uiSecond.AddComponent<CarPort>();
			uiSecond.transform.Find("CarScrawl").gameObject.AddComponent<CarScrawl>(0);
			uiSecond.transform.Find("CarRefit").gameObject.AddComponent<CarRefit>(0);
			uiSecond.transform.Find("CarWeapon").gameObject.AddComponent<CarWeapon>(0);
		}
    }
    //新手 对话
    public void EGameTalk(JsonData data)
    {
        if (ShowGuidanceUI("Prefabs/UI/UI-NewPlayer"))
        {
            uiGuidance.AddComponent<TalkMsg>();
        }
    }
    //设置名字
    public void EGameName(JsonData data)
    {
        if (ShowSecondUI("Prefabs/UI/UI-Name"))
        {
        }
    }
    //商店
    public void EGameShop(JsonData data)
    {
        if (ShowSecondUI("Prefabs/UI/UI-Shop"))
        {
            uiSecond.AddComponent<ShopUI>();
        }
    }
    //邮箱
    public void EGameMail(JsonData data)
    {
        if (ShowSecondUI("Prefabs/UI/UI-Mail"))
        {
            uiSecond.AddComponent<MailUI>();
        }
    }
    //冒险关卡
    public void EGameStateLevel(JsonData data)
    {

        if (ShowSecondUI("Prefabs/UI/UI-Copy"))
        {
            uiSecond.AddComponent<Levels>();
        }
    }
    //成就
    public void EGameStateCarAttrbute(JsonData data)
    {
        if (ShowThirdUI("Prefabs/UI/UI-Achievement"))
        {
            uiThird.AddComponent<Achievement>();
        }
    }


    //暂停窗口
    public void GamePause(bool pausestate)
    {
        // timeScale 0 pauses and 1 resumes. Coroutines waiting on WaitForSeconds, such as ShowLog,
        // stall while it is 0.
        if (!pausestate)
        {
            Time.timeScale = 1;
        }
        else
        {
            Time.timeScale = 0;
        }
    }

    // 设置背景隐藏
    public void SetHideBg(bool isHide)
    {
        if (_uiBg)
        {
            NGUITools.SetActive(_uiBg.gameObject, !isHide);
        }
    }
    // 改变背景图片
    public void ChangeBg(string atlasName, string spriteName)
    {
        if (_uiBg)
        {
            // When the same atlas and sprite are already set, the method returns before anything
            // else, including the SetHideBg call at the end.
            if (_uiBg.atlas != null && atlasName == _uiBg.atlas.name && spriteName == _uiBg.spriteName)
            {
                return;
            }
            // The atlas is loaded from Resources under "Atlases/", e.g. ChangeBg("Bg", "main")
            // loads "Atlases/Bg" and selects sprite "main".
            UIAtlas atlas = Resources.Load("Atlases/" + atlasName, typeof(UIAtlas)) as UIAtlas;
            _uiBg.atlas = atlas;
            _uiBg.spriteName = spriteName;
            LsTools.BgFullToScreen(_uiBg);
        }
        SetHideBg(false);
    }

    // 显示主界面
    public bool ShowMainUI(string path)
    {
        // Each Show method empties its layer first, instantiates the prefab under that layer's
        // panel, then rebases depths. All of them return true, so the if blocks in the handlers
        // always run.
        CloseMainUI();
        uiMain = LsTools.AddChild(_panelMain, path);
        ResetShowLayer(uiMain);
        return true;

    }
    // 显示向导界面
    public bool ShowGuidanceUI(string path)
    {
        // Guidance sits outside the close cascade, and the close-all methods never touch it.
        CloseGuidance();
        uiGuidance = LsTools.AddChild(_panelGuidance, path);
        ResetShowLayer(uiGuidance);
        return true;

    }
    // 显示二级界面
    public bool ShowSecondUI(string path)
    {
        CloseSecondUI();
        uiSecond = LsTools.AddChild(_panelSecond, path);
        ResetShowLayer(uiSecond);
        return true;
    }
    // 显示三级界面
    public bool ShowThirdUI(string path)
    {
        CloseThirdUI();
        uiThird = LsTools.AddChild(_panelThird, path);
        ResetShowLayer(uiThird);
        return true;
    }
    // 弹出界面
    public bool ShowDialog(string path)
    {
        CloseDialogUI();
        uiDialog = LsTools.AddChild(_panelDialog, path);
        ResetShowLayer(uiDialog);
        // A 2000 by 2000 collider on the dialog root lets touches outside the dialog's widgets hit
        // the dialog instead of the UI underneath.
        BoxCollider boxCollider = uiDialog.AddComponent<BoxCollider>();
        boxCollider.size = new Vector3(2000, 2000, 1);
        return true;
    }
    public bool ShowLoading(string path)
    {
        CloseLoadingUI();
        uiLoading = LsTools.AddChild(_panelLoading, path);
        ResetShowLayer(uiLoading);
        return true;
    }

    // UI管理相关方法

    // 关闭所有界面
    public void CloseAllUI()
    {
        // Guidance is not closed here.
        SetHideBg(true);
        CloseMainUI();
        CloseSecondUI();
        CloseThirdUI();
        CloseDialogUI();
        CloseLoadingUI();
    }
    // 关闭所有界面,除了Loading界面
    public void CloseAllUIExceptLoading()
    {
        SetHideBg(true);
        CloseMainUI();
        CloseSecondUI();
        CloseThirdUI();
        CloseDialogUI();
    }

    // 关闭主界面
    public void CloseMainUI()
    {
        // Closing cascades upward: main closes second, third and dialog; second closes third and
        // dialog; third closes dialog. Loading and guidance stay separate.
        DoCloseUI(uiMain, _panelMain);

        if (uiSecond)
        {
            CloseSecondUI();
        }
        if (uiThird)
        {
            CloseThirdUI();
        }
        if (uiDialog)
        {
            CloseDialogUI();
        }
    }
    // 关闭引导界面
    public void CloseGuidance()
    {
        DoCloseUI(uiGuidance, _panelGuidance);
    }
    // 关闭二级界面
    public void CloseSecondUI()
    {
        DoCloseUI(uiSecond, _panelSecond);
        if (uiThird)
        {
            CloseThirdUI();
        }
        if (uiDialog)
        {
            CloseDialogUI();
        }
    }
    // 关闭三级界面
    public void CloseThirdUI()
    {
        DoCloseUI(uiThird, _panelThird);
        if (uiDialog)
        {
            CloseDialogUI();
        }
    }
    // 关闭弹出界面
    public void CloseDialogUI()
    {
        DoCloseUI(uiDialog, _panelDialog);
    }

    // 关闭加载界面
    public void CloseLoadingUI()
    {
        DoCloseUI(uiLoading, _panelLoading);
    }

    #region UI层级管理

    // 调整UI层级
    private void ResetShowLayer(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // Depths are rebased on the nearest UIPanel on the object or above it, so a layer's UI
        // stacks over the lower layers.
        StandardUIDepth(go.transform, go.GetComponentInParent<UIPanel>().depth, go.GetComponentInParent<UIPanel>().sortingOrder);
        NGUITools.SetActive(go, true);
        // Recorded so that coGameState can prime the UI just shown.
        this.newShowUI = go;

        GameObject parentGO = go.transform.parent.gameObject;
        // The layer's panel object is switched on as well, so the new child can display.
        NGUITools.SetActive(parentGO, true);
    }
    // 关闭UI
    private void DoCloseUI(GameObject go, GameObject parent)
    {
        if (go != null)
        {
            // Each UIBase gets OnClose before the object is deactivated and destroyed.
            UIBase[] bases = go.GetComponentsInChildren<UIBase>();
            foreach (UIBase uBase in bases)
            {
                uBase.OnClose();
            }
            NGUITools.SetActive(go, false);
            NGUITools.Destroy(go);
            // Only the parameter is cleared; the layer field still points at the destroyed object.
            go = null;
        }
        if (parent)
        {
            // The panel is then emptied of all children, so anything else parented there, such as
            // the splash image, goes too.
            LsTools.DestroyAllChildren(parent);
        }
    }


    /// <summary>
    /// 递归：用于设置深度和
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="baseDepth"></param>
    /// <param name="baseOrder"></param>
    private void StandardUIDepth(Transform trans, int baseDepth, int baseOrder = 0)
    {
        try
        {
            UIPanel panel = null;
            panel = trans.GetComponent<UIPanel>();
            if (panel)
            {

                int depth = panel.depth;
                // Depth keeps its last two digits and sortingOrder its last digit, then the layer
                // base is added. Example: base depth 300 turns 105 into 5 + 300 = 305; base order
                // 2 turns 14 into 4 + 2 = 6.
                depth = depth % 100;
                depth += baseDepth;
                panel.depth = depth;

                int sortingOrder = panel.sortingOrder;
                sortingOrder = sortingOrder % 10;
                panel.sortingOrder = sortingOrder + baseOrder;


            }

            foreach (Transform child in trans)
            {
                // Recursion covers every descendant; each level has its own catch, so an exception
                // ends only the walk below that transform.
                StandardUIDepth(child, baseDepth, baseOrder);
            }
        }
        catch (Exception e)
        {
            Debug.Log("ChangeLayersRecursively" + e.ToString(), trans);
        }
    }

    #endregion

    /// <summary>
    /// Callback type for AddGameState; coGameState always invokes it with 0.
    /// </summary>
    public delegate void StateCallBackFunc(int state = 0);
}
