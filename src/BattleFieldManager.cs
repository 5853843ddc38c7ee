/*
 * Runs one battle as a scene-wide singleton. LoadBattlePrefabsAndConfig picks the mode config,
 * resets level state, builds a fresh BattleConfig and loads skill, terrain and background assets
 * from Resources. During play, terrain requests draw from a dictionary of prefab lists, picked in
 * endless mode by the player car's x position. Robots register in RobotList so targeting can find
 * the nearest one. GameOver runs one coroutine per run, guarded by IsGameOver, which shows a UI
 * effect, fills ClearingData, tears down pooled objects and moves the game manager to its next
 * state. Scene layers are found by path on first use and cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DefineEnum;
using DG.Tweening;
using UnityEngine;

public class BattleFieldManager : CInstance<BattleFieldManager> {
    public MainCameraControl MainCamera;
    public TerrainCreateControl TerrainCreateCtrl;

    /// <summary>
    /// In endless mode the keys are the 1-based numbers of the LevelNN folders that loaded; in
    /// other modes there is a single key 0 holding the Level01 groups.
    /// </summary>
    Dictionary<int, List<GameObject>> TerrainPrefabsDic;
    GameObject BossTerrainPrefab;
    /// <summary>
    /// Counts the endless levels loaded; because they are added consecutively from 1, it is also
    /// the highest key and serves as the fallback key in GetRandomTerrainPrefab.
    /// </summary>
    int TerrainPrefabsDicSize;

    GameObject BossPrefab;
    GameObject BackGroundPrefab;
    GameObject WeatherPrefab; //天气特效预设
    AudioClip BackGroundMusicClip;


    public PlayerControl PlayerCtr;
    public CarBase PlayerCar;
    public UIBattleFieldMain MainUI;
    [HideInInspector] public List<CarBase> RobotList = new List<CarBase>();
    public RobotCreate RobotControl;

    Transform EffectLayer;
    Transform FollowCameraLayer;
    Transform WeatherLayer;

    public BattleClearingData ClearingData;
    public bool LevelEnd = false;
    public float FinalDistance = 5f;
    public BattleConfig battleConfig;
    /// <summary>
    /// Set on the first GameOver and cleared only by LoadBattlePrefabsAndConfig, so each run can
    /// reach the clearing logic at most once.
    /// </summary>
    bool IsGameOver = false;

    [HideInInspector] public bool GunsightIsLock = false;
    public CarBase GunsightTarget;
    [HideInInspector] public DrawBulletPath BulletPathDrawer;

    /// <summary>
    /// Loaded only in endless mode; MapBossIndex may grow past the list length, and GetBossData and
    /// BossLoopCount wrap it.
    /// </summary>
    public List<MapBossData> MapBossList = null;
    public int MapBossIndex = 0;

    public int carDieCount = 0;

    GameModeConfig gameModeConfig;


    public void Update() {
    }


    /// <summary>
    /// The order matters: _LoadGameConfig must run before the terrain and background loaders,
    /// because both read their resource paths from battleConfig.
    /// </summary>
    public void LoadBattlePrefabsAndConfig() {
        CInstance<MusicManager>.GetInstance().OpenMusic();
        LoadGameMode();

        InitLevelData();
        _LoadGameConfig();

        MapBossIndex = 0;
        CInstance<BattleSkillManager>.GetInstance().LoadSkillPrefabs();


        _LoadTerrainPrefabs();
        _LoadBackGroundPrefabs();

        IsGameOver = false;
        carDieCount = 0;
        
        CInstance<MusicManager>.GetInstance().OpenMusicSetting();
    }

    public GameObject GetBossPrefab() {
        // Loads from Resources on every call rather than reusing the cached field.
        BossPrefab = Resources.Load(battleConfig.GetBossPath()) as GameObject;
        return BossPrefab;
    }


    void _LoadTerrainPrefabs() {
        TerrainPrefabsDicSize = 0;
        TerrainPrefabsDic = new Dictionary<int, List<GameObject>>();

        // Scans TerrainPath + "LevelNN/" from Level01 upward, loading MapGroup_01, MapGroup_02 and
        // so on until one is missing. Example: Level01 with 3 groups, Level02 with 2, Level03 with
        // none gives {1: 3 prefabs, 2: 2 prefabs} and a size of 2.
        if (battleConfig.IsEndLessType()) {
            string TerrainPathLevRoot = battleConfig.TerrainPath;
            int TerrainPathLevIndex = 1;
            bool result = true;
            while (result) {
                string TerrainPathLev = TerrainPathLevRoot + "Level" + TerrainPathLevIndex.ToString("00") + "/";

                int TerrainPrefabsNameIndex = 1;
                bool resultLev = true;
                List<GameObject> TerrainPrefabs = new List<GameObject>();
                while (resultLev) {
                    string TerrainGroupPath = TerrainPathLev + "MapGroup_" + TerrainPrefabsNameIndex.ToString("00");
                    GameObject TerrainPrefab = Resources.Load(TerrainGroupPath) as GameObject;

                    if (TerrainPrefab != null) {
                        TerrainPrefabs.Add(TerrainPrefab);
                        TerrainPrefabsNameIndex++;
                    }
                    else {
                        resultLev = false;

                        // A missing MapGroup_01 means the level folder is absent, so scanning
                        // stops and that level is not added.
                        if (TerrainPrefabsNameIndex == 1) {
                            result = false;
                        }
                        else {
                            TerrainPrefabsDic.Add(TerrainPathLevIndex, TerrainPrefabs);
                            TerrainPrefabsDicSize++;
                        }
                    }
                }


                TerrainPathLevIndex++;
            }

            // The boss terrain always comes from the Level01 folder and is loaded only in endless
            // mode; in other modes the field keeps its previous value.
            string TerrainBoss = TerrainPathLevRoot + "Level01/MapGround_BOSS";
            BossTerrainPrefab = Resources.Load(TerrainBoss) as GameObject;
        }
        else {
            // Loads Level01 groups until the first gap and stores them under key 0; the list is
            // empty if MapGroup_01 is missing.
            int TerrainPrefabsNameIndex = 1;
            bool result = true;
            List<GameObject> TerrainPrefabs = new List<GameObject>();
            while (result) {
                string TerrainGroupPath = battleConfig.TerrainPath + "Level01/MapGroup_" + TerrainPrefabsNameIndex.ToString("00");
                GameObject TerrainPrefab = Resources.Load(TerrainGroupPath) as GameObject;

                if (TerrainPrefab != null) {
                    TerrainPrefabs.Add(TerrainPrefab);
                    TerrainPrefabsNameIndex++;
                }
                else {
                    TerrainPrefabsDic.Add(0, TerrainPrefabs);
                    result = false;
                }
            }
        }
    }

    public GameObject GetRandomTerrainPrefab(int LockIndex = -1) {
        // While a boss fight runs, the boss terrain is returned and LockIndex is ignored.
        if (MainUI.IsBossRuning()) {
            return GetBossTerrain();
        }

        List<GameObject> TerrainPrefabs = new List<GameObject>();

        if (battleConfig.IsEndLessType()) {
            int difficultyLev = 0;
            // Maps x to a bucket. Example with rules [100, 200, 300]: x=50 gives 0, x=150 gives 1,
            // x=250 gives 2, and x=350 takes the branch below and also gives 2. The +1 then turns
            // the bucket into a level key from 1 to 3.
            if (PlayerCar.transform.position.x <= battleConfig.EndlessMapRule[0]) {
                difficultyLev = 0;
            }
            else if (PlayerCar.transform.position.x > battleConfig.EndlessMapRule[battleConfig.EndlessMapRule.Count - 1]) {
                difficultyLev = battleConfig.EndlessMapRule.Count - 1;
            }
            else {
                for (int i = 0; i < battleConfig.EndlessMapRule.Count; i++) {
                    if (PlayerCar.transform.position.x > battleConfig.EndlessMapRule[i]) {
                        difficultyLev = i + 1;
                    }
                }
            }

            difficultyLev += 1;

            // When the computed level was not loaded, for example key 3 with only two levels
            // present, the highest loaded level is used instead.
            if (TerrainPrefabsDic.ContainsKey(difficultyLev)) {
                TerrainPrefabs = TerrainPrefabsDic[difficultyLev];
            }
            else {
                TerrainPrefabs = TerrainPrefabsDic[TerrainPrefabsDicSize];
            }
        }
        else {
            TerrainPrefabs = TerrainPrefabsDic[0];
        }

        // Outside endless mode the index stays 0, so without LockIndex the first group is always
        // returned.
        int index = 0;
        if (battleConfig.IsEndLessType()) {
            index = UnityEngine.Random.Range(0, TerrainPrefabs.Count);
        }


        // LockIndex overrides the random pick in every mode and must lie within the chosen list.
        if (LockIndex >= 0) {
            index = LockIndex; //carde时的固定段落
        }


        return TerrainPrefabs[index];
    }


    /// <summary>
    /// Key 0 is filled only when not in endless mode.
    /// </summary>
    public List<GameObject> GetDISTANCEGAMETYPETerrains() {
        return TerrainPrefabsDic[0];
    }


    public GameObject GetBossTerrain() {
        return BossTerrainPrefab;
    }


    void _LoadBackGroundPrefabs() {
        BackGroundPrefab = Resources.Load(battleConfig.BackGroundPath) as GameObject;
        BackGroundMusicClip = Resources.Load(battleConfig.BackgroundMusicPath) as AudioClip;
        //for weather
        WeatherPrefab = Resources.Load(battleConfig.WeatherEffectPath) as GameObject;
    }


    /// <summary>
    /// Setting transform.parent keeps the world position, so the weather instance's local position
    /// is copied back from the prefab to sit at its authored offset under the weather layer.
    /// </summary>
    public void CreateBackGround(Transform ParentTransform) {
        if (BackGroundPrefab != null) {
            GameObject bg = GameObject.Instantiate(BackGroundPrefab);
            bg.transform.parent = ParentTransform;
        }

        if (WeatherPrefab != null) {
            GameObject weather = GameObject.Instantiate(WeatherPrefab);
            weather.transform.parent = GetWeatherLayer();
            weather.transform.localPosition = WeatherPrefab.transform.localPosition;
        }
    }


    /// <summary>
    /// A null clip falls back to the background music loaded by _LoadBackGroundPrefabs.
    /// </summary>
    public void PlayBackGroundMusic(AudioClip music = null) {
        if (music == null) {
            CInstance<MusicManager>.GetInstance().PlayMusic(BackGroundMusicClip);
        }
        else {
            CInstance<MusicManager>.GetInstance().PlayMusic(music);
        }
    }


    public void PlaySound(AudioClip sound, bool isLoop = false) {
        // Unity's bool conversion skips null or destroyed clips.
        if (sound) {
            CInstance<MusicManager>.GetInstance().PlaySound(sound, isLoop);
        }
    }

    public void ChangeMusicState(bool isPause) {
        CInstance<MusicManager>.GetInstance().ChangeMusicState(isPause);
    }


    void _LoadGameConfig() {
        if (battleConfig != null) {
            battleConfig = null;
        }

        // The config's contents come from the BattleConfig constructor; no scene data is passed
        // in.
        battleConfig = new BattleConfig();
    }


    public void AddRobot(CarBase robot) {
        RobotList.Add(robot);
    }


    public void RemoveRobot(CarBase robot) {
        RobotList.Remove(robot);
    }


    /// <summary>
    /// Searches every CarBase under the player car's parent rather than RobotList, and kills only
    /// those whose control type is Participant.
    /// </summary>
    public void KillAllRobot() {
        CarBase[] allCars = PlayerCar.transform.parent.GetComponentsInChildren<CarBase>();

        for (int i = 0; i < allCars.Length; i++) {
            if (allCars[i].GetCarControlType() == DefineEnum.CarControlType.Participant) {
                allCars[i].ToDie(0, DeathReason.HP);
            }
        }
    }


    /// <summary>
    /// From the player layer, returns the robot nearest to the player car, or null when RobotList
    /// is empty or every robot is at least 999999 away; from any other layer, returns the player
    /// car.
    /// </summary>
    public CarBase GetClosestTarget(int selfLayer) {
        CarBase target = null;

        if (selfLayer == LayerMask.NameToLayer(DefineLayerName.PlayerLayerName)) {
            float minDistance = 999999;

            for (int i = 0; i < RobotList.Count; i++) {
                float distance = Vector3.Distance(PlayerCar.transform.position, RobotList[i].transform.position);
                if (distance < minDistance) {
                    minDistance = distance;
                    target = RobotList[i];
                }
            }
        }
        else {
            target = PlayerCar;
        }

        return target;
    }


    /// <summary>
    /// Other modes leave MapBossList as it was.
    /// </summary>
    public void InitLevelData() {
        LevelEnd = false;
        FinalDistance = 5f;

        if (CInstance<BattleFieldManager>.GetInstance().GetGameMode() == GameMode.ENDLESS_MODE) {
            MapBossList = CInstance<DataManager>.GetInstance().read.GetMapBossDataByID(CInstance<DataManager>.GetInstance().SceneID);
        }
    }


    public void InitClearingData() {
        ClearingData = new BattleClearingData();
    }


    /// <summary>
    /// Creates the data lazily, so it is never null after this call, even after ClearAllData.
    /// </summary>
    public BattleClearingData GetClearingData() {
        if (ClearingData == null) {
            InitClearingData();
        }

        return ClearingData;
    }


    public void ClearAllData() {
        ClearingData = null;
    }


    public bool IsGuidance() {
        int guideStep = CInstance<DataManager>.GetInstance().playerData.guidance;
        // && binds tighter than ||, so the steps 0 to 6 and step 16 count as guidance. For
        // example, 5 and 16 give true, while 7 and -1 give false.
        if (guideStep >= 0 && guideStep <= 6 || guideStep == 16) {
            return true;
        }

        return false;
    }


    public void SetEnd() {
        LevelEnd = true;
        MainCamera.SetStopOfEnd();
    }


    /// <summary>
    /// The zero-delay form of GameOver, used when the second argument is a bool.
    /// </summary>
    public void GameOver(DeathReason reason, bool isFinish = false) {
        GameOver(reason, 0, isFinish);
    }


    public void GameOver(DeathReason reason, float delay = 0, bool isFinish = false) {
        StartCoroutine(coGameOver(reason, delay, isFinish));
    }

    /// <summary>
    /// Shows only the destroy effect; it neither sets IsGameOver nor fills the clearing data.
    /// </summary>
    public void GameOverByCarDestroy() {
        GameOverEffect("pic_destroy");
    }


    /// <summary>
    /// The flag is set before the delay, so a second call during the wait is already ignored. The
    /// realtime waits keep running when Time.timeScale is 0.
    /// </summary>
    IEnumerator coGameOver(DeathReason reason, float delay, bool isFinish) {
        if (!IsGameOver) {
            IsGameOver = true;
            yield return new WaitForSecondsRealtime(delay);

            // For HP, ENERGY, OVER_TURNED and TIME, the matching effect is shown and the player
            // car is killed 2 s later with reason TIME, followed by a 0.5 s pause; the other
            // reasons go straight to the clearing step.
            switch (reason) {
                case DeathReason.NOON:
                    break;
                case DeathReason.HP:
                    GameOverEffect("pic_destroy");

                    yield return new WaitForSecondsRealtime(2.0f);
                    PlayerCar.ToDie(0f, DeathReason.TIME);
                    yield return new WaitForSecondsRealtime(0.5f);
                    break;
                case DeathReason.ENERGY:
                    GameOverEffect("pic_warm");

                    yield return new WaitForSecondsRealtime(2.0f);
                    PlayerCar.ToDie(0f, DeathReason.TIME);
                    yield return new WaitForSecondsRealtime(0.5f);
                    break;
                case DeathReason.OVER_TURNED:
                    GameOverEffect("pic_turnover");

                    yield return new WaitForSecondsRealtime(2.0f);
                    PlayerCar.ToDie(0f, DeathReason.TIME);
                    yield return new WaitForSecondsRealtime(0.5f);
                    break;
                case DeathReason.TIME:
                    GameOverEffect("pic_time");

                    yield return new WaitForSecondsRealtime(2.0f);
                    PlayerCar.ToDie(0f, DeathReason.TIME);
                    yield return new WaitForSecondsRealtime(0.5f);
                    break;
                case DeathReason.WIN:
                    break;
                case DeathReason.EXIT:
                    break;
                default:
                    break;
            }

            Debug.Log("GameOver Reason :" + reason);

            // Guarantees ClearingData exists before filling it. The reward adds Score/50 and
            // Distance/20: for example, Score 1000 and Distance 400 give 20 + 20 = 40.
            GetClearingData();
            ClearingData.Distance = MainUI.getDistance();
            ClearingData.Score = MainUI.GetScore();
            ClearingData.HistoryMaxScore = CInstance<DataManager>.GetInstance().GetScoreBySceneID(battleConfig.SceneId);

            //换成新的 奖励公式  重要
            ClearingData.RewardGold = ClearingData.Score / 50 + ClearingData.Distance / 20;

            CInstance<MusicManager>.GetInstance().StopMusic();
            // The car is hidden only after the distance and score have been read from the UI.
            PlayerCar.gameObject.SetActive(false);

            MainUI.GameOver();
            CInstance<PrefabRetrieveManager>.GetInstance().Destroy();

            CInstance<MusicManager>.GetInstance().DestroyOtherPlayersCache();

            // Challenge and distance runs that end without isFinish go to the final state;
            // finished runs and endless runs go to battle clearing.
            if ((GetGameMode() == GameMode.CHALLENGE_MODE || GetGameMode() == GameMode.DISTANCE_MODE) && !isFinish) {
                CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateFinal);
            }
            else {
                CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateBattleClearing);
            }

            // IsGameOver stays true here; only the next LoadBattlePrefabsAndConfig resets it.
            RobotList.Clear();
        }
    }


    /// <summary>
    /// Finds the named image under a fixed path in MainUI, bounces its scale to 1 over 0.5 s,
    /// shakes the camera and schedules the hide 2 s later.
    /// </summary>
    void GameOverEffect(string effectName) {
        GameObject effect = MainUI.transform.Find("Bottom/BottomUI/DisplayLayer/Gauges/WeaponFrame/" + effectName).gameObject;
        effect.SetActive(true);
        effect.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBounce);
        MainCamera.Shake(2f, 1f);
        StartCoroutine(HideGameOverEffect(effect, 2f));
    }


    /// <summary>
    /// Uses scaled time, unlike coGameOver. Resetting the scale to 6 makes the next DOScale to 1
    /// shrink in from 6.
    /// </summary>
    IEnumerator HideGameOverEffect(GameObject effect, float delay) {
        yield return new WaitForSeconds(delay);
        if (effect != null) {
            effect.SetActive(false);
            effect.transform.localScale = Vector3.one * 6f;
        }
    }


    public GameModeConfig GetGameModeConfig() {
        return gameModeConfig;
    }

    /// <summary>
    /// Requires LoadGameMode to have set gameModeConfig first.
    /// </summary>
    public GameOverConditions GetGameOverConditions() {
        return GetGameModeConfig().gameOverConditions;
    }


    public GameMode GetGameMode() {
        return CInstance<DataManager>.GetInstance().mode;
    }


    public void SetModeLimitTime(bool isUse) {
        gameModeConfig.gameOverConditions.LimitTime = isUse;
    }


    /// <summary>
    /// Modes other than these three leave gameModeConfig unchanged.
    /// </summary>
    void LoadGameMode() {
        switch (CInstance<DataManager>.GetInstance().mode) {
            case GameMode.ENDLESS_MODE:
                gameModeConfig = CInstance<GameManager>.GetInstance().GetConfig().EndlessModeConfig;
                break;
            case GameMode.CHALLENGE_MODE:
                gameModeConfig = CInstance<GameManager>.GetInstance().GetConfig().ChallengeModeConfig;
                break;
            case GameMode.DISTANCE_MODE:
                gameModeConfig = CInstance<GameManager>.GetInstance().GetConfig().DistanceModeConfig;
                break;
        }
    }

    public bool IsOver() {
        return IsGameOver;
    }


    public MapBossData GetBossData() {
        // Wraps the boss index: with 3 bosses, index 7 gives 7 % 3 = 1.
        int index = MapBossIndex % MapBossList.Count;
        return MapBossList[index];
    }

    public int BossLoopCount() {
        if (MapBossList.Count == 0) {
            return 0;
        }

        // Counts full passes through the boss list: index 7 with 3 bosses gives 2, and an empty
        // list gives 0.
        return MapBossIndex / MapBossList.Count;
    }

    public Transform GetEffectLayer() {
        if (EffectLayer == null) {
            GameObject layer = GameObject.Find("GameScene/EffectLayer");
            if (layer != null) {
                EffectLayer = layer.transform;
            }
            else {
                // If the path is missing, a new empty object at the scene root is cached and used
                // instead.
                EffectLayer = new GameObject().transform;
            }
        }

        return EffectLayer;
    }


    public Transform GetFollowCameraLayer() {
        if (FollowCameraLayer == null) {
            GameObject layer = GameObject.Find("GameScene/CameraFollowLayer");
            if (layer != null) {
                FollowCameraLayer = layer.transform;
            }
        }

        // Returns null when the path is missing; the next call looks it up again.
        return FollowCameraLayer;
    }

    public Transform GetWeatherLayer() {
        if (WeatherLayer == null) {
            GameObject layer = GameObject.Find("GameScene/Main Camera/WeatherLayer");
            if (layer != null) {
                WeatherLayer = layer.transform;
            }
        }

        // Re-applies the effect layer on every call.
        WeatherLayer.gameObject.layer = DefineLayerName.GetEffectLayer();

        return WeatherLayer;
    }
}
