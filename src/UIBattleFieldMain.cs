/*
 * Runs the in-battle HUD. It turns button touches and keyboard keys into player-car commands
 * through the BattleFieldManager singleton, and the battle code pushes distance, score, HP,
 * nitrogen and ammo values back into the widgets. Awake registers the component as the manager's
 * MainUI, and _GetUI finds and caches the child widgets and sets up the timer and goal text for
 * the current game mode. UIStart begins the round with either a guidance talk or the countdown;
 * when the countdown completes, the HUD slides in, the car starts moving and Update begins ticking
 * the game clock. CloseOperation blocks further input, and GameOver stops warnings and timers and
 * destroys the component.
 */
using UnityEngine;
using DG.Tweening;

public class UIBattleFieldMain : UIBattleBase {

    //--------------------------------------------------------
    //页面组件
    public GameObject TopUI;
    public GameObject BottomUI;
    public GameObject PauseUI;
    public GameObject WarningUI;

    /// <summary>
    /// Played by CountTimeOpen; when it finishes, its callback CountTimeCompleteFunc starts the
    /// round.
    /// </summary>
    public MyFrameAnimation CountTimeUI;//倒数动画

    //技能
    public GameObject ButtonItem;
    //补给
    public GameObject ButtonSupport;
    public UILabel LabItemNumber;
    /// <summary>
    /// Looked up in _GetUI; AddScoreNum and GetScore only forward to it, so they depend on _GetUI
    /// having run.
    /// </summary>
    private ScoreAddControl ScoreCtr;

    private BossHpUIControl BossHpUI;

    public GameObject ItemEffect;//技能图标爆炸特效

    public GameObject nitorgenWran;

    private UILabel DistanceLabel;
    /// <summary>
    /// Last distance given to RefreshDistance, truncated to whole units; GetBossComingPercent reads
    /// this value rather than the float.
    /// </summary>
    private int DistanceNum = 0;

    public UILabel taskText;
   
    private UILabel GameTimeLabel;
    /// <summary>
    /// Seconds on the clock: counts down from md.unlock in timed challenge and distance modes, and
    /// counts up from zero otherwise.
    /// </summary>
    private float GameTimeCount = 0.0f;
    private bool GameTimeRun = false;
    /// <summary>
    /// Seconds elapsed in the current clock second, from 0 up to 1; it drives the hundredths field
    /// and the once-per-second pulse.
    /// </summary>
    private float timeInterval;

    private UISprite RotationSpr;
    /// <summary>
    /// 0 means the steering sprite is level, 1 means tilted to -10 degrees and 2 means tilted to
    /// +10 degrees; _ChangeRotationButton uses it to skip repeated requests.
    /// </summary>
    private int RotationControlState = 0;
    private Tweener RotationTweener;
    private UISlider DistanceSild;

    private UISprite BossIcon;
    /// <summary>
    /// Local x the boss icon reaches when the stretch to the next boss is complete; halfway through
    /// a stretch the icon sits at -176.5.
    /// </summary>
    private float BossIconPxMax = -353;

    /// <summary>
    /// Read from the battle config in _GetUI; it is both the stretch length between bosses and the
    /// divisor for the icon progress.
    /// </summary>
    private float BossDistanceInterval = 0;
    /// <summary>
    /// Distance at which RefreshDistance spawns the next boss; NextBoss moves it forward by one
    /// interval.
    /// </summary>
    private float NextBossDistance = 0;
    private float StartOnDistance = 0;
    /// <summary>
    /// True from the moment a boss is spawned until NextBoss is called; while true, RefreshDistance
    /// neither moves the icon nor spawns again.
    /// </summary>
    private bool BossRuning = false;

    [Tooltip("血条")]
    public UISlider HpBar;

    [Tooltip("氮气条")]
    public UISlider NitrogenBar;

    /// <summary>
    /// Tracks whether TopUI and BottomUI are at their on-screen positions, so that _MainUIState can
    /// ignore calls that would not change anything.
    /// </summary>
    private bool IsMainDidsplay = false;

    private UISprite WeaponIcon;
    private UISprite SkillIcon;
    private UILabel BulletCount;
    private UISprite[] WeaponFireCDBar;
    /// <summary>
    /// Fill of the weapon cooldown bars, from 0 up to 1; it rises by BulletCDBarAddition each
    /// second.
    /// </summary>
    private float BulletCDBarCount;
    private float BulletCDBarAddition;
    private bool IsBulletDisplayCD = false;

    [Tooltip("使用氮气(true)或油门(false)")]
    public bool UseNitrogenOrAccelerator = true;

    private WarningUIControl WarningCtr;

    private bool isGameOver = false;

    /// <summary>
    /// Set true at the end of _GetUI and false by CloseOperation; every touch and keyboard handler
    /// checks it first.
    /// </summary>
    private bool CanOperation;//是否可操作

    /// <summary>
    /// RefreshNitrogen shows nitorgenWran at or below this fraction, so with 0.95 a value of 0.9
    /// shows the warning and 0.97 hides it.
    /// </summary>
    public float nitorgenPercent = 0.95f;//氮气危险初始值
    //--------------------------------------------------------
    protected override void Awake() {
        // Registering as MainUI is what lets the battle manager call the Refresh methods below;
        // the pause panel starts hidden.
        base.Awake();
        CInstance<BattleFieldManager>.GetInstance().MainUI = this;
        PauseUI.SetActive(false);
    }

    public override void Update() {
        // Each frame the cooldown bars advance first, then keyboard input is read, then the clock
        // advances.
        base.Update();
        _BulletDisplayCDUpdate();
        _KeyBoardCheack();
        _GameTimeUpdate();
    }

    /// <summary>
    /// Polls the NGUI button state directly, so the result is true only while the button is in its
    /// Pressed state.
    /// </summary>
    public bool isPressRight() {
        bool pressed = false;
        UIButton btn = GetButtonByName("Bnt_Nitrogen");//按右键
        if (btn.state == UIButtonColor.State.Pressed) {
            pressed = true;
        }
        return pressed;
    }
    public bool isPressLeft() {
        bool pressed = false;
        UIButton btn = GetButtonByName("Bnt_Left");//按左键
        if (btn.state == UIButtonColor.State.Pressed) {
            pressed = true;
        }
        return pressed;
    }
    //按右键时 加速还是氮气
    private void DoPlayerRight() {
        //离开地面
        if (CInstance<BattleFieldManager>.GetInstance().PlayerCar.GetMoveControl().IsBreakAwayFromTerrain()) {
            // Airborne: the boost is cut and any roll is stopped before a new backward roll
            // starts. When isUniforMotioin is set, the rotation is reset to zero instead and no
            // roll begins. On the ground, the same button boosts.
            if (UseNitrogenOrAccelerator) {
                CInstance<BattleFieldManager>.GetInstance().PlayerCtr.NitrogenStop();
            }
            else {
                CInstance<BattleFieldManager>.GetInstance().PlayerCtr.AcceleratorStop();
            }
            CInstance<BattleFieldManager>.GetInstance().PlayerCtr.StopRoll();
            //人物反转
            if (CInstance<BattleFieldManager>.GetInstance().PlayerCtr.isUniforMotioin) {
                CInstance<BattleFieldManager>.GetInstance().PlayerCtr.transform.localEulerAngles = Vector3.zero;
                return;
            }
            CInstance<BattleFieldManager>.GetInstance().PlayerCtr.ToRoll(DefineEnum.RotateDirection.Back);
    }
        else {
            if (UseNitrogenOrAccelerator) {
                CInstance<BattleFieldManager>.GetInstance().PlayerCtr.Nitrogen();
            }
            else {
                CInstance<BattleFieldManager>.GetInstance().PlayerCtr.Accelerator();
            }
        }
    }
    private void DoPlayerLeft() {
        // The left control rolls the car forward while it is airborne and brakes while it is on
        // the ground.
        if (CInstance<BattleFieldManager>.GetInstance().PlayerCar.GetMoveControl().IsBreakAwayFromTerrain()) {
            CInstance<BattleFieldManager>.GetInstance().PlayerCtr.ToRoll(DefineEnum.RotateDirection.Front);
        }
        else {
            CInstance<BattleFieldManager>.GetInstance().PlayerCtr.Break(true);
        }
    }
    //接触右键
    private void DoPlayerRightUp() {
        // Releasing either control always stops a roll, whether or not one was started, and then
        // ends that control's ground action.
        CInstance<BattleFieldManager>.GetInstance().PlayerCtr.StopRoll();
        if (UseNitrogenOrAccelerator) {
            CInstance<BattleFieldManager>.GetInstance().PlayerCtr.NitrogenStop();
        }
        else {
            CInstance<BattleFieldManager>.GetInstance().PlayerCtr.AcceleratorStop();
        }
    }
    private void DoPlayerLeftUp() {
        CInstance<BattleFieldManager>.GetInstance().PlayerCtr.StopRoll();
        CInstance<BattleFieldManager>.GetInstance().PlayerCtr.Break(false);
    }

    /// <summary>
    /// Set when F goes down and cleared when F is released or nitrogen runs out; while set, holding
    /// F repeats DoPlayerRight every frame.
    /// </summary>
    bool isLongtouchNitorgen = false;
    bool isLongtouchLeft = false;
    //长按
    protected override void _LongTouch(GameObject go) {
        if (!CanOperation)
            return;
        // Once nitrogen is at exactly zero, the button is handed to RemoveForLongTouch instead of
        // boosting, which ends the repeated long-touch calls for it.
        if (go.name.CompareTo("Bnt_Nitrogen") == 0) {
            if (CInstance<BattleFieldManager>.GetInstance().PlayerCar.GetNitrogenPercentage() == 0) {
                RemoveForLongTouch(go);
            }
            else {
                DoPlayerRight();
            }
        }
        if (go.name.CompareTo("Bnt_Left") == 0) {
            DoPlayerLeft();
        }
    }

    //手指点击屏幕
    protected override void _TouchDown(GameObject go) {
        if (!CanOperation)
            return;
        Debug.Log("TouchDown:" + go.name);
        // Pressing Bnt_Rotate does nothing here; only its release has an effect, which is to stop
        // the roll.
        if (go.name.CompareTo("Bnt_Rotate") == 0) {
        }
        else if (go.name.CompareTo("Bnt_Left") == 0) {    //按左键
            DoPlayerLeft();
        }
        else if (go.name.CompareTo("Bnt_Nitrogen") == 0) {    //按右键
            DoPlayerRight();
        }
        else if (go.name.CompareTo("Bnt_Run") == 0) {
            CInstance<BattleFieldManager>.GetInstance().PlayerCtr.Accelerator();
        }else if (go.name.CompareTo("Bnt_Item") == 0) {
            // The burst effect is created only when UseSkill reports success. It is parented next
            // to the skill icon, every child transform is moved to the UI effect layer, and the
            // effect is destroyed after 2 seconds.
            bool useSkill = CInstance<BattleSkillManager>.GetInstance().UseSkill();
            if (useSkill) {
                GameObject effect = NGUITools.AddChild(SkillIcon.parent.gameObject, ItemEffect);
                //屏蔽镜头拉动效果
                Transform[] ts = effect.GetComponentsInChildren<Transform>();
                for(int i = 0; i < ts.Length; i++) {
                    ts[i].gameObject.layer = LayerMask.NameToLayer(DefineLayerName.UIEffectLayerName);
                }
                Destroy(effect, 2f);
            }
        }
        else if (go.name.CompareTo("Btn_Fire") == 0) {//开炮
            CInstance<BattleFieldManager>.GetInstance().PlayerCtr.Fire();
        }
        else if (go.name.CompareTo("Bnt_Support") == 0) {
            // Support can only be bought when GameManager reports mode 2. The game is paused
            // before the purchase dialog opens, and both dialog callbacks unpause it.
            int num = CInstance<GameManager>.GetInstance().GetGameMode();
            if (num == 2) {
                CInstance<GameManager>.GetInstance().GamePause(true);
                CInstance<GameManager>.GetInstance().BuyByProductIdDialog(300006,OnEnsureSupport ,OnCancelSupport);
            }
        }
    }
    public void OnEnsureSupport() {
        CInstance<GameManager>.GetInstance().GamePause(false);
        // A confirmed purchase grants 10 of Skill01 through BattleSkillManager.
        CInstance<BattleSkillManager>.GetInstance().AddSkill("Skill01", 10);
    }
    public void OnCancelSupport() {
        CInstance<GameManager>.GetInstance().GamePause(false);
    }
    //新手指导界面的补给是否可
    public void ShowButtonSupport(bool active) {
        int num = CInstance<GameManager>.GetInstance().GetGameMode();
        int num1 = CInstance<DataManager>.GetInstance().playerData.guidance;
        // Outside mode 2, or while guidance is not -1, the button is left as it is, which after
        // _GetUI means hidden.
        if(num != 2 || num1 != -1) {
            return;
        }
        ButtonSupport.SetActive(active);
    }
    //消灭xx个 killCarCount
    public void killCarCount(int count) {
        MapData md = CInstance<DataManager>.GetInstance().read.GetMapDataById(CInstance<DataManager>.GetInstance().SceneID);
        // Only maps of type 8 count kills. The game ends with KILL only when count is exactly
        // md.unlock; for example, with unlock 10 the tenth kill updates the label to 10/10 and
        // calls GameOver.
        if(md.type == 8) {
            taskText.text = "消灭数量 " + count + "/" + md.unlock;
            if (count == md.unlock) {
                CInstance<BattleFieldManager>.GetInstance().GameOver(DeathReason.KILL, 0.8f, true);
            }
        }
    }

    //手指离开键
    protected override void _TouchUp(GameObject go) {
        if (!CanOperation)
            return;
        Debug.Log("TouchUp:" + go.name);
        if (go.name.CompareTo("Bnt_Rotate") == 0) {
            CInstance<BattleFieldManager>.GetInstance().PlayerCtr.StopRoll();
        }
        else if (go.name.CompareTo("Bnt_Left") == 0) {    //松左键
            DoPlayerLeftUp();
        }
        else if (go.name.CompareTo("Bnt_Nitrogen") == 0) {    //松右键
            DoPlayerRightUp();
        }
        else if (go.name.CompareTo("Bnt_Run") == 0) {
            CInstance<BattleFieldManager>.GetInstance().PlayerCtr.AcceleratorStop();
        }
        else if (go.name.CompareTo("Btn_Fire") == 0) {//开炮
            CInstance<BattleFieldManager>.GetInstance().PlayerCtr.UnFire();
        }
        else if (go.name.CompareTo("Bnt_Pause") == 0) {//暂停界面
            _PauseUI(true);
        }
        else if (go.name.CompareTo("Btn_Continue") == 0) {//继续按键
            _PauseUI(false);
        }
        else if (go.name.CompareTo("Btn_Exit") == 0) {//逃跑按钮
            CInstance<BattleFieldManager>.GetInstance().GameOver(DeathReason.EXIT,false);
        }
    }

    protected override void _GetUI() {
        // Widgets are found by fixed hierarchy paths under TopUI, BottomUI and this transform, so
        // renaming or moving them in the prefab breaks these lookups.
        BossDistanceInterval = CInstance<BattleFieldManager>.GetInstance().battleConfig.GetBossDistanceInterval();

        ScoreCtr = TopUI.transform.FindChild("BoxBackGround/ScoreNum").GetComponent<ScoreAddControl>();
        BossHpUI = transform.FindChild("BOSSHP").GetComponent<BossHpUIControl>();
        if (BossHpUI != null) {
            BossHpUI.Init();
        }

        DistanceLabel = TopUI.transform.FindChild("BoxBackGround/DistanceNum").GetComponent<UILabel>();
        DistanceNum = 0;
        DistanceLabel.text = DistanceNum.ToString();
        DistanceSild = TopUI.transform.FindChild("BoxBackGround/Slid_PlayDistance").GetComponent<UISlider>();
        BossIcon = TopUI.transform.Find("BoxBackGround/BossGroup/BossIcon").GetComponent<UISprite>();
        StartOnDistance = 0;
        // The first boss is due once the distance reaches one full interval from zero.
        NextBossDistance = BossDistanceInterval;

        GameTimeLabel = TopUI.transform.FindChild("BoxBackGround/Lab_Time").GetComponent<UILabel>();
        GameTimeLabel.text = string.Empty;
        taskText = TopUI.transform.Find("BoxBackGround/Lab_NameGo/Lab_name").GetComponent<UILabel>();
        //任务类型 并作出处理id Index
        MapData md = CInstance<DataManager>.GetInstance().read.GetMapDataById(CInstance<DataManager>.GetInstance().SceneID);
        // Maps of type 7 or 8 have no boss icon.
        if(md.type == 7 || md.type == 8) {
            BossIcon.gameObject.SetActive(false);
        }
        if (CInstance<BattleFieldManager>.GetInstance().GetGameMode() == GameMode.CHALLENGE_MODE 
            || CInstance<BattleFieldManager>.GetInstance().GetGameMode() == GameMode.DISTANCE_MODE) {
            taskText.text = md.winCondition;
            // In challenge and distance modes md.unlock selects the timer: 0 means no time limit,
            // type 8 uses it as the kill target with the clock hidden, and any other value starts
            // a countdown from that many seconds.
            if(md.unlock == 0) {
                GameTimeLabel.gameObject.SetActive(false);
                CInstance<BattleFieldManager>.GetInstance().SetModeLimitTime(false);
            }
            else if(md.type == 8) {
                CInstance<BattleFieldManager>.GetInstance().SetModeLimitTime(false);
                GameTimeLabel.gameObject.SetActive(false);
                taskText.text = "消灭数量 " + 0 + "/" + md.unlock;
            }
            else {
                GameTimeLabel.gameObject.SetActive(true);
                CInstance<BattleFieldManager>.GetInstance().SetModeLimitTime(true);
                GameTimeCount = md.unlock;
            }
        }
        else {
            CInstance<BattleFieldManager>.GetInstance().SetModeLimitTime(false);
            GameTimeLabel.gameObject.SetActive(false);
            GameTimeCount = 0.0f;

            // Endless mode shows the boss name as the goal; TaskTip shows it again once the countdown
            // ends.
            if (CInstance<BattleFieldManager>.GetInstance().GetGameMode() == GameMode.ENDLESS_MODE) {
                string killBoss = "消灭" +CInstance<BattleFieldManager>.GetInstance().GetBossData().Name;
                taskText.text = killBoss;
            }
        }
        // The clock stays stopped until the countdown finishes and CountTimeCompleteFunc sets
        // this.
        GameTimeRun = false;

        SkillIcon = BottomUI.transform.FindChild("ControlLayer/Bnt_Item/Pic_Skill").GetComponent<UISprite>();

        WeaponIcon = BottomUI.transform.FindChild("DisplayLayer/Gauges/WeaponFrame/Pic_Weapon").GetComponent<UISprite>();
        BulletCount = BottomUI.transform.FindChild("DisplayLayer/Gauges/WeaponZidanFrame/Lab_ZidanNum").GetComponent<UILabel>();
        // Two cooldown bars, on the left and the right, are always filled with the same amount.
        WeaponFireCDBar = new UISprite[2];
        WeaponFireCDBar[0] = BottomUI.transform.FindChild("DisplayLayer/Gauges/Bar_DanyaoL/Bar_Danyao").GetComponent<UISprite>();
        WeaponFireCDBar[1] = BottomUI.transform.FindChild("DisplayLayer/Gauges/Bar_DanyaoR/Bar_Danyao").GetComponent<UISprite>();

        RotationSpr = BottomUI.transform.FindChild("ControlLayer/Pic_SteeringMid/Pic_Steering").GetComponent<UISprite>();
        RotationControlState = 0;

        GetWarningCtrl();

        //-------------------------------------------------------
        ButtonItem.SetActive(false);
        ButtonSupport.SetActive(false);
        CanOperation = true;
    }
    //倒数三..二...一...GO显示欢迎界面
    public void TaskTip() {
        //消灭Boss
        string killBoss = "消灭"+ CInstance<BattleFieldManager>.GetInstance().GetBossData().Name;
        // MapBossIndex counts from zero, so index 0 is shown as stage 1.
        string grade = "第" + (CInstance<BattleFieldManager>.GetInstance().MapBossIndex + 1) + "关";
        taskText = TopUI.transform.Find("BoxBackGround/Lab_NameGo/Lab_name").GetComponent<UILabel>();
        taskText.text = killBoss;
        // After this line taskText refers to the Lab_goal label rather than Lab_name, and later
        // writes to taskText go there.
        taskText = TopUI.transform.Find("BoxBackGround/Lab_goal").GetComponent<UILabel>();
        taskText.text = grade;

        UILabel tips1 = TopUI.transform.Find("BoxBackGround/tip1").GetComponent<UILabel>();
        tips1.gameObject.SetActive(true);
        tips1.color = new Color(0f, 97f / 255f, 1f, 1f);
        tips1.text = grade;
        // From() makes the label slide from x -48 to its placed position over 0.5 seconds while
        // its material fades out.
        tips1.transform.DOLocalMoveX(-48, 0.5f).From().SetEase(Ease.OutCirc);
        tips1.material.DOFade(0f, 0.5f);

        UILabel tips2 = TopUI.transform.Find("BoxBackGround/tip2").GetComponent<UILabel>();
        tips2.gameObject.SetActive(true);
        tips2.text = killBoss;
        tips2.color = new Color(0f, 97f / 255f, 1f, 1f);
        // The second label slides in from x 1078. Its fade waits 3 seconds, and only when that
        // fade completes are both tip labels hidden.
        tips2.transform.DOLocalMoveX(1078, 0.4f).SetEase(Ease.OutCirc).From();
        tips2.material.DOFade(0f, 0.5f).SetDelay(3f).OnComplete(delegate () {
            tips1.gameObject.SetActive(false);
            tips2.gameObject.SetActive(false);
        });
    }
    //------------------------------------------------------
    public void UIStart() {
        // In guidance the HUD is put on-screen directly while the talk runs and the car stays
        // hidden. The talk's callback shows the car and starts the countdown, which moves the HUD
        // off-screen again.
        if (CInstance<BattleFieldManager>.GetInstance().IsGuidance()) {
            CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameTalk, null, _LoadGuidanceCallBack);
            CInstance<BattleFieldManager>.GetInstance().PlayerCar.gameObject.SetActive(false);

            TopUI.transform.localPosition = Vector3.zero;
            BottomUI.transform.localPosition = Vector3.zero;
            IsMainDidsplay = true;
        }else {
            CountTimeOpen(true);
        }
    }

    public WarningUIControl GetWarningCtrl() {
        // Found and initialised once on the first call; later calls return the cached control.
        if (WarningCtr == null) {
            WarningCtr = gameObject.GetComponentInChildren<WarningUIControl>();
            WarningCtr.Init();
        }
        return WarningCtr;
    }

    /// <summary>
    /// Every call shows the boss HP bar and resets it before returning it.
    /// </summary>
    public BossHpUIControl GetBossHpUI() {
        BossHpUI.gameObject.SetActive(true);
        BossHpUI.ResetHp();
        return BossHpUI;
    }

    private void _LoadGuidanceCallBack(int state = 0) {
        CInstance<BattleFieldManager>.GetInstance().PlayerCar.gameObject.SetActive(true);
        CountTimeOpen(true);
    }
    private void _guideItem(int state = 0) {
        // Hooks the talk's completion so that movement is unlocked again; this pairs with the
        // SetLockMove call in RefreshDistance.
        TalkMsg tMsg = CInstance<GameManager>.GetInstance().uiGuidance.GetComponent<TalkMsg>();
        tMsg.onCompleteTalk = _GuidanceCallBack;
    }
    private void _GuidanceCallBack() {
        CInstance<BattleFieldManager>.GetInstance().PlayerCar.GetMoveControl().SetUnLockMove();
    }

    /// <summary>
    /// Keyboard mirror of the buttons: D is left, F is right, J fires, K forces Skill04, and A
    /// refills HP and nitrogen.
    /// </summary>
    private void _KeyBoardCheack() {
        if (!CanOperation)
            return;

        // These repeat checks run before the key-down checks, so on the frame F goes down the flag
        // is still false and only the key-down branch calls DoPlayerRight; from the next frame on,
        // this branch repeats it.
        if (Input.GetKey(KeyCode.F) && isLongtouchNitorgen) {
            if (CInstance<BattleFieldManager>.GetInstance().PlayerCar.GetNitrogenPercentage() == 0) {
                isLongtouchNitorgen = false;
            }
            else {
                DoPlayerRight();
            }
        }
        if (Input.GetKey(KeyCode.D) && isLongtouchLeft) {
            DoPlayerLeft();
        }

        // A is chained with the D checks by else-if, so on a frame where A goes down, a press or
        // release of D in that same frame is not handled.
        if (Input.GetKeyDown(KeyCode.A)) {
            CInstance<BattleFieldManager>.GetInstance().PlayerCar.FillHp();
            CInstance<BattleFieldManager>.GetInstance().PlayerCar.FillNitrogen();

        }else if (Input.GetKeyDown(KeyCode.D)) {//按左键

            isLongtouchLeft = true;
            DoPlayerLeft();
        }else if (Input.GetKeyUp(KeyCode.D)) {//松左键
            isLongtouchLeft = true;
            DoPlayerLeftUp();
        }

        if (Input.GetKeyDown(KeyCode.F)) {//按右键
            isLongtouchNitorgen = true;
           DoPlayerRight();
        }else if (Input.GetKeyUp(KeyCode.F)) {
            isLongtouchNitorgen = false;
            DoPlayerRightUp();
        }
        if (Input.GetKeyDown(KeyCode.J)) {
            //开炮
            CInstance<BattleFieldManager>.GetInstance().PlayerCtr.Fire();
        }else if (Input.GetKeyUp(KeyCode.J)) {
            CInstance<BattleFieldManager>.GetInstance().PlayerCtr.UnFire();
        }
        if (Input.GetKeyDown(KeyCode.K)) {
            CInstance<BattleSkillManager>.GetInstance().UseSkillForce("Skill04");
        }

    }
    //关闭操作 游戏结束
    public void CloseOperation() {
        // Once this is called, every touch and key handler returns at once because CanOperation is
        // false.
        CanOperation = false;
        // The final force is applied to the car after input has already been shut off.
        CInstance<BattleFieldManager>.GetInstance().PlayerCar.GetMoveControl().AddForceByFinal();
    }

    public void AddScoreNum(int addNum) {
        ScoreCtr.AddScore(addNum);
    }

    public int GetScore() {
        return ScoreCtr.GetScore();
    }

    public void RefreshDistance(float distance) {
        if (isGameOver) return;
        // Negative distances are clamped to 0 before any use.
        if (distance < 0) distance = 0;

        if (CInstance<DataManager>.GetInstance().playerData.guidance != -1) {//新手教导时
            // During guidance step 6, once the distance reaches 20 and no guidance UI is open, a
            // talk is started and the car's movement is locked until the talk completes.
            if(distance >= 15 && distance >= 20 && CInstance<GameManager>.GetInstance().uiGuidance == null) {
                if (CInstance<DataManager>.GetInstance().playerData.guidance == 6) {
                    CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameTalk,null,_guideItem);
                    CInstance<BattleFieldManager>.GetInstance().PlayerCar.GetMoveControl().SetLockMove();
                }
            }
        }
        DistanceNum = (int)distance;
        DistanceLabel.text = DistanceNum.ToString();
        //无限模式
        if (CInstance<BattleFieldManager>.GetInstance().battleConfig.IsEndLessType()) {
            if (!BossRuning) {
                // Worked example: interval 500, stretch starting at 0 and distance 250 give 0.5,
                // so the icon moves to x -176.5. A stretch with no progress uses 0.1 so the result
                // is never zero or negative.
                float moveDistance = distance - StartOnDistance;
                if (moveDistance <= 0)
                    moveDistance = 0.1f;
                float percentage = moveDistance / BossDistanceInterval;
                BossIcon.transform.localPosition = new Vector3(percentage * BossIconPxMax, 0, 0);
                // Setting BossRuning before CreateBoss means later calls skip this block, so each
                // stretch spawns exactly one boss until NextBoss clears the flag.
                if (distance >= NextBossDistance) {
                    BossRuning = true;
                    CInstance<BattleFieldManager>.GetInstance().RobotControl.CreateBoss();
                }
            }
        } else {
            // Outside endless mode the slider shows distance over FinalDistance; once progress
            // passes 1 it is no longer updated and keeps its last value.
            float progress = distance / CInstance<BattleFieldManager>.GetInstance().FinalDistance;
            if(progress <= 1){ 
                DistanceSild.value = progress;
            }
        }
    }
    

    public void NextBoss() {
        // The new stretch starts at the car's current x position, and the next boss is due one
        // interval later.
        StartOnDistance = CInstance<BattleFieldManager>.GetInstance().PlayerCar.transform.position.x;
        NextBossDistance = StartOnDistance + BossDistanceInterval;
        BossRuning = false;
        UILabel tips2 = TopUI.transform.Find("BoxBackGround/tip2").GetComponent<UILabel>();
        tips2.gameObject.SetActive(true);
        tips2.color = new Color(0f, 97f / 255f, 1f, 1f);
        tips2.text = "任务完成";
        tips2.transform.DOLocalMoveX(1078, 0.4f).SetEase(Ease.OutCirc).From();
        // After the completion banner fades, the boss index is advanced before TaskTip runs, so
        // the stage number it shows is already the next one.
        tips2.material.DOFade(0f, 0.5f).SetDelay(2f).OnComplete(delegate () {
            CInstance<BattleFieldManager>.GetInstance().MapBossIndex ++;
            BossHpUI.ResetName();
            TaskTip();
        });
    }

    public bool IsBossRuning() {
        return BossRuning;
    }

    public float GetBossComingPercent() {
        // Same progress formula as the boss icon in RefreshDistance, but it uses the truncated
        // DistanceNum.
        float moveDistance = DistanceNum - StartOnDistance;
        if (moveDistance <= 0)
            moveDistance = 0.1f;
        return moveDistance / BossDistanceInterval;
    }

    public int getDistance() {
        return DistanceNum;
    }

    public void RefreshNitrogen(float percentage) {
        if(percentage <= nitorgenPercent) {
            nitorgenWran.SetActive(true);
        }
        else {
            nitorgenWran.SetActive(false);
        }
        // The bar takes the raw fraction whether or not the warning is shown.
        NitrogenBar.value = percentage;
    }

    public void RefreshBulletDisplay(int count,int max,float cd) {
        BulletCount.text = count.ToString() ;
        //子弹变换
        BulletCount.transform.DOScale(2f, 0.5f).OnComplete(delegate() {
            BulletCount.transform.localScale = Vector3.one;
        });

        BulletCDBarCount = 0;
        // The bars refill in cd seconds; for example, cd 2 gives 0.5 per second, so they are full
        // after 2 seconds.
        BulletCDBarAddition = 1 / cd;
        IsBulletDisplayCD = true;

        for(int i = 0; i < WeaponFireCDBar.Length; i++) {
            WeaponFireCDBar[i].fillAmount = BulletCDBarCount;
        }
    }

    private void _BulletDisplayCDUpdate() {
        if (IsBulletDisplayCD) {
            // The fill can pass 1 slightly on the last frame before the flag is cleared.
            BulletCDBarCount += Time.deltaTime * BulletCDBarAddition;
            for (int i = 0; i < WeaponFireCDBar.Length; i++) {
                WeaponFireCDBar[i].fillAmount = BulletCDBarCount;
            }

            if (BulletCDBarCount >= 1){
                IsBulletDisplayCD = false;
            }
        }
    }

    public void RefreshHp(float percentage) {
        HpBar.value = percentage;
    }
    //暂停按钮按下时
    public void _PauseUI(bool state) {
        // Pause hides the HUD, switches the music state and sets timeScale to 0. Resume restores
        // timeScale first, and the HUD tweens ignore timeScale, so they run in both directions.
        if(PauseUI == null) {
            return;
        }
        if (state) {//按下暂停按钮
            _MainUIState(false);
            CInstance<BattleFieldManager>.GetInstance().ChangeMusicState(true);
            PauseUI.SetActive(state);
            Time.timeScale = 0;
        }else {
            Time.timeScale = 1;
            _MainUIState(true);
            CInstance<BattleFieldManager>.GetInstance().ChangeMusicState(false);
            PauseUI.SetActive(state);
        }
    }

    public void CountTimeOpen(bool Open) {
        if (Open) {
            // The HUD is parked off-screen and marked hidden so that the _MainUIState(true) call
            // at the end of the countdown slides it back in.
            TopUI.transform.localPosition = new Vector3(0, 140, 0);
            BottomUI.transform.localPosition = new Vector3(0, -260, 0);
            IsMainDidsplay = false;
            CountTimeUI.Play(CountTimeCompleteFunc);
        } else {
            CountTimeUI.Stop();
        }
    }

    private void CountTimeCompleteFunc() {
        // A countdown that finishes after the game is over does nothing.
        if (isGameOver) {
            return;
        }
        // Order of the round start: show the HUD, show the boss goal in endless mode, start the
        // car and music, start the clock, then offer support if allowed.
        _MainUIState(true);
        if (CInstance<BattleFieldManager>.GetInstance().GetGameMode() == GameMode.ENDLESS_MODE) {
            TaskTip();
        }
        CInstance<BattleFieldManager>.GetInstance().PlayerCar.GetMoveControl().StartMove();
        CInstance<BattleFieldManager>.GetInstance().PlayBackGroundMusic();

        GameTimeRun = true;
        ShowButtonSupport(true);
    }

    private void _MainUIState(bool isDisplay) {
        // Each direction first snaps both bars to its start position and then tweens 0.5 seconds,
        // so TopUI goes from y 140 to 0 and BottomUI from -260 to 0, or the reverse.
        if (IsMainDidsplay == isDisplay) {
            return;
        }

        if (isDisplay) {
            TopUI.transform.localPosition = new Vector3(0, 140, 0);
            BottomUI.transform.localPosition = new Vector3(0, -260, 0);
            TopUI.transform.DOBlendableLocalMoveBy(new Vector3(0, -140, 0), 0.5f, true).SetUpdate(true);
            BottomUI.transform.DOLocalMoveY(0, 0.5f).SetUpdate(true);
        } else {
            TopUI.transform.localPosition = Vector3.zero;
            BottomUI.transform.localPosition = Vector3.zero;
            TopUI.transform.DOBlendableLocalMoveBy(new Vector3(0, 140, 0), 0.5f, true).SetUpdate(true);
            BottomUI.transform.DOLocalMoveY(-260, 0.5f).SetUpdate(true);
        }

        IsMainDidsplay = isDisplay;
    }

    //旋转控制器的按钮特效状态
    private void _ChangeRotationButton(int state) {
        // A running tween is killed first so that two rotations never drive the sprite at once;
        // each state tweens to its angle over 0.3 seconds.
        if (RotationControlState == state) {
            return;
        }

        if (RotationTweener != null) {
            RotationTweener.Kill(false);
        }

        if (state == 0) {
            RotationTweener = RotationSpr.transform.DORotateQuaternion(Quaternion.Euler(new Vector3(0f, 0f, 0f)), 0.3f);
        }else if (state == 1) {
            RotationTweener = RotationSpr.transform.DORotateQuaternion(Quaternion.Euler(new Vector3(0f, 0f, -10f)), 0.3f);
        }else if (state == 2) {
            RotationTweener = RotationSpr.transform.DORotateQuaternion(Quaternion.Euler(new Vector3(0f, 0f, 10f)), 0.3f);
        }
        RotationControlState = state;
    }

    public void SetSkillIcon(string IconName) {
        // An empty icon name means no skill is held, so the item button is hidden and support is
        // offered; any other name does the reverse.
        if (IconName.Length == 0) {
            ButtonItem.SetActive(false);
            ShowButtonSupport(true);
        } else {
            ButtonItem.SetActive(true);
            ShowButtonSupport(false);
        }
        SkillIcon.spriteName = IconName;
    }

    public void SetSkillNumber(int number) {
        // Zero or negative counts leave the label blank.
        LabItemNumber.text = number <= 0 ? string.Empty : number.ToString();
    }

    private void _GameTimeUpdate() {
        // The clock stands still before the countdown ends, while paused and once the battle is
        // over.
        if (GameTimeRun == false || Time.timeScale == 0 || CInstance<BattleFieldManager>.GetInstance().IsOver()) {
            return;
        }
        timeInterval += Time.deltaTime;
        if ((CInstance<BattleFieldManager>.GetInstance().GetGameMode() == GameMode.CHALLENGE_MODE 
            || CInstance<BattleFieldManager>.GetInstance().GetGameMode() == GameMode.DISTANCE_MODE)
            && CInstance<BattleFieldManager>.GetInstance().GetGameOverConditions().LimitTime) {
            // Countdown applies only in challenge and distance modes with LimitTime set; reaching
            // 0 ends the game with TIME.
            GameTimeCount -= Time.deltaTime;
            if (GameTimeCount <= 0) {
                CInstance<BattleFieldManager>.GetInstance().GameOver(DeathReason.TIME,0f,false);
                timeInterval = 0;
            }
        }else {
            GameTimeCount += Time.deltaTime;
        }
        // Example: GameTimeCount 75.4 with timeInterval 0.42 displays "01 : 15 : 42". The last
        // field comes from timeInterval, not from the fraction of GameTimeCount.
        int sec = (int)GameTimeCount;
        int s = sec % 60;
        int m = (sec / 60) % 60;

        if (timeInterval >= 1) {
            timeInterval = 0;
            // At 30 seconds or less the label turns red and pulses to 1.5 scale once per second.
            if (sec <= 30) {
                GameTimeLabel.color = Color.red;
                GameTimeLabel.transform.DOScale(1.5f, 0.9f).OnComplete(delegate () {
                    GameTimeLabel.transform.localScale = Vector3.one;
                });
            }
        }
        int ms = (int)(timeInterval * 100);
        GameTimeLabel.text = m.ToString("00") + " : " + s.ToString("00") + " : " + ms.ToString("00");
    }

    public void GameOver() {
        if (WarningCtr) {
            WarningCtr.StopRepeatWarning();
            WarningCtr.CancelInvoke();
        }
        PauseUI.SetActive(false);
        // The flag makes RefreshDistance and a late countdown completion do nothing. Only this
        // component is destroyed, not its GameObject.
        isGameOver = true;
        StopAllCoroutines();
        CancelInvoke();
        Destroy(this);
    }
}
