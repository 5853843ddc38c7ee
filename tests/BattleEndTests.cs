/*
 * Checks how a run ends by driving the booted game with BootTests.Run command lines and reading
 * three things: the text that show prints, the state of the CInstance singletons, and the JSON
 * files in the test's save folder. Most tests reach a battle through Race and play it out. The
 * clearing tests instead call EndRun, which fills a BattleClearingData and then pushes a GameState
 * to GameManager, so the waits that follow play the end screens from those numbers. Every test
 * calls BootToMenu or Race before it touches DataManager, BattleFieldManager or GameManager.
 */
using System;
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

// The end of a battle: clearing, fail screen, pause, death and revive, battle keys.
public class BattleEndTests
{
    static string Run(params string[] lines) { return BootTests.Run(lines); }

    static DataManager Data { get { return CInstance<DataManager>.GetInstance(); } }

    static BattleFieldManager Battle { get { return CInstance<BattleFieldManager>.GetInstance(); } }

    // From the menu, the mode (wz endless, tz challenge) and Race; the car can drive.
    static string Race(string mode, params (string key, int value)[] fields) { return BootTests.Race(mode, 9, fields); }

    // The end of a run as coGameOver leaves it, for the given map and mode.
    static void EndRun(int scene, GameMode mode, int score, int distance, GameState state)
    {
        // The scene and mode go into DataManager; endless runs here use map 102, and challenge
        // runs use scenes numbered 2xx for easy and 3xx for hard.
        Data.SceneID = scene;
        Data.mode = mode;
        BattleFieldManager battle = CInstance<BattleFieldManager>.GetInstance();
        battle.battleConfig = new BattleConfig();
        BattleClearingData clearing = battle.GetClearingData();
        clearing.Score = score;
        clearing.Distance = distance;
        // HistoryMaxScore is read from the score already stored for this scene, so it holds the
        // best score from before this run.
        clearing.HistoryMaxScore = Data.GetScoreBySceneID(scene);
        // Integer division: 30000 points and 1000 m give 600 + 50 = 650 gold, which the tests
        // below expect to be shown and saved as 715 after the map's 10% bonus.
        clearing.RewardGold = score / 50 + distance / 20;
        // The state is added only after the clearing numbers are set, so the screens it brings up
        // show this run's result.
        CInstance<GameManager>.GetInstance().AddGameState(state);
    }

    /// <summary>
    /// Parses the whole file on each call, so every assertion sees what the game has saved up to
    /// that moment.
    /// </summary>
    static JsonData Saved(string dir, string file) { return JsonMapper.ToObject(File.ReadAllText(Path.Combine(dir, file))); }

    [Fact]
    public void ClearingCountsUpAddsTheMapBonusAndSavesScoreMoneyLevelAndCar()
    {
        // EasyOkIndex 9 puts the save nine easy levels in, so the later clear of scene 210 is
        // expected to raise it to 10 and open level 211.
        string dir = BootTests.BootToMenu(("EasyOkIndex", 9));
        EndRun(102, GameMode.ENDLESS_MODE, 30000, 1000, GameState.EGameStateBattleClearing);
        // One second in, the reward counter still shows 0, while the score already carries the
        // bonus tag.
        Assert.Contains("Lab_NumJiangli \"0(+10%)\"", Run("wait 1", "show"));
        // By three seconds the count-up has finished: 30000 plus the 10% map bonus is 33000, and
        // 650 gold becomes 715.
        string shown = Run("wait 2", "show");
        Assert.Contains("Lab_NumThisScore \"33000(+10%)\"", shown);
        Assert.Contains("Lab_NumDistance \"1000 米\"", shown);
        Assert.Contains("Lab_NumJiangli \"715(+10%)\"", shown);
        // The bonus score, not the raw 30000, is what goes into the level save and the endless
        // best.
        Assert.Equal(33000, (int)Saved(dir, "level.json")["levelDict"][1]["score"]);
        Assert.Equal(33000, (int)Saved(dir, "userData.json")["MaxEndlessScore"]);
        // 5715 is the save's starting 5000 money plus the 715 gold reward.
        Assert.Equal(5715, (int)Saved(dir, "userData.json")["money"]);
        Assert.Contains("UI-Main(Clone)", Run("tap Btn_Back", "wait 6", "show"));
        // The first clear is expected to have given car 1004; the challenge clear below gives car
        // 1005.
        Assert.NotNull(Data.GetCarByID(1004));
        // OnState picks the easy track, so clearing scene 210 counts toward EasyOkIndex.
        Data.OnState = LevelState.easy;
        EndRun(210, GameMode.CHALLENGE_MODE, 500, 200, GameState.EGameStateBattleClearing);
        // Btn_Next is tapped twice to leave the clearing screens for the map screen.
        Assert.Contains("UI-map(Clone)", Run("wait 1", "tap Btn_Next", "tap Btn_Next", "wait 6", "show"));
        // The index going from 9 to 10 and level 211 being saved with state 1 both come from this
        // one clear.
        Assert.Equal(10, (int)Saved(dir, "userData.json")["EasyOkIndex"]);
        Assert.Contains("{\"id\":211,\"state\":1", File.ReadAllText(Path.Combine(dir, "level.json")));
        Assert.NotNull(Data.GetCarByID(1005));
    }

    [Fact]
    public void ATapDuringTheCountUpShowsTheBonusScoreThatIsSaved()
    {
        string dir = BootTests.BootToMenu();
        EndRun(102, GameMode.ENDLESS_MODE, 30000, 1000, GameState.EGameStateBattleClearing);
        // Btn_Back at half a second cuts the count-up short, yet the screen still ends on the full
        // 33000, and that is the score saved.
        Assert.Contains("Lab_NumThisScore \"33000(+10%)\"", Run("wait 0.5", "tap Btn_Back", "wait 2", "show"));
        Assert.Equal(33000, (int)Saved(dir, "level.json")["levelDict"][1]["score"]);
    }

    [Fact]
    public void ReplayingTheFirstEasyOrHardLevelOpensNothingMore()
    {
        string dir = BootTests.BootToMenu(("EasyOkIndex", 1), ("HardOkIndex", 0));
        // Each pair is a scene and the level track it is played on; hard level 301 is cleared
        // twice, so the second clear is a replay.
        foreach (var run in new[] { (201, LevelState.easy), (301, LevelState.hard), (301, LevelState.hard) })
        {
            Data.OnState = run.Item2;
            EndRun(run.Item1, GameMode.CHALLENGE_MODE, 500, 200, GameState.EGameStateBattleClearing);
            // The same taps as in the clearing test take each run back to the map before the next
            // EndRun.
            Run("wait 1", "tap Btn_Next", "tap Btn_Next", "wait 6");
        }
        // The first hard clear opened the first super hard level; the replays opened nothing.
        JsonData user = Saved(dir, "userData.json");
        Assert.Equal(1, (int)user["EasyOkIndex"]);
        Assert.Equal(1, (int)user["HardOkIndex"]);
        Assert.Equal(0, (int)user["SuperHardOkIndex"]);
    }

    [Fact]
    public void ALostChallengeRunShowsTheFailScreenWhoseButtonsRaceAgainOrOpenTheGarage()
    {
        Race("tz");
        // After key 1 the challenge run is lost; five seconds later the fail screen shows the
        // equipped car's body, 1001.
        Assert.Contains("CarImg [CarBody_1001]", Run("key 1", "wait 5", "show"));
        // AagainButton, spelled as the scene names it, restarts the same level: GameManager ends
        // in AgainLevel on scene 201, with the car back at its start x of 4.
        Run("tap AagainButton", "wait 12");
        Assert.Equal(GameState.AgainLevel, CInstance<GameManager>.GetInstance()._curGameState);
        Assert.Equal(201, Battle.battleConfig.SceneId);
        // The last argument is a precision of one decimal place, so a small settling of the car
        // still passes.
        Assert.Equal(4f, Battle.PlayerCar.transform.position.x, 1);
        // A second loss followed by IntensifyButton leads to the garage instead.
        Assert.Contains("UI-Carport(Clone)", Run("key 1", "wait 5", "tap IntensifyButton", "wait 6", "show"));
    }

    [Fact]
    public void PauseStopsTheGameContinueResumesItAndExitEndsTheEndlessRunWithItsReward()
    {
        string dir = Race("wz");
        // The car drives for two seconds first, so an unchanged position during the pause comes
        // from the pause and not from a standing start.
        Run("press Bnt_Run", "wait 2");
        float x = Battle.PlayerCar.transform.position.x;
        string shown = Run("press Bnt_Pause", "release Bnt_Pause", "wait 2", "show");
        Assert.Contains("PauseUI", shown);
        // Pause works through a time scale of 0: over two waited seconds the car's x does not
        // change.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(x, Battle.PlayerCar.transform.position.x);
        Assert.DoesNotContain("PauseUI", Run("press Btn_Continue", "release Btn_Continue", "wait 1", "show"));
        // After Continue the car covers more than 5 units in one second, so time runs again.
        Assert.True(Battle.PlayerCar.transform.position.x > x + 5);
        // Exit from the pause menu ends an endless run on the finish screen rather than the fail
        // screen.
        shown = Run("press Bnt_Pause", "release Bnt_Pause", "press Btn_Exit", "release Btn_Exit", "wait 3", "show");
        Assert.Contains("BattleFieldFinishUI(Clone)", shown);
        int reward = Battle.GetClearingData().RewardGold;
        Assert.True(reward > 0);
        // The Race save starts with 5000 money, so the saved money is that amount plus the run's
        // reward.
        Assert.Equal(5000 + reward, (int)Saved(dir, "userData.json")["money"]);
    }

    [Fact]
    public void TheTimeLimitEndsAChallengeRunWithItsBannerThenTheFailScreen()
    {
        // EasyOkIndex 1 gives the challenge level whose goal banner names a 120-second limit.
        Race("tz", ("EasyOkIndex", 1));
        Assert.Contains("Lab_name \"120秒内到达终点\"", Run("show"));
        // At 119 s the time-up banner pic_time is already showing but the fail screen is not;
        // three more seconds bring the fail screen.
        string shown = Run("wait 119", "show");
        Assert.Contains("pic_time", shown);
        Assert.DoesNotContain("UI-Fail(Clone)", shown);
        Assert.Contains("UI-Fail(Clone)", Run("wait 3", "show"));
    }

    [Fact]
    public void InBillingMode2ADeathOffersTheReviveFirstAndDecliningEndsTheRunWithItsBanner()
    {
        Race("tz");
        // A temporary JSON file with gamemode 2 is named through DATAEYE_CONFIG_PARAMS to put the
        // game in billing mode 2 for this test.
        string file = Path.Combine(Path.GetTempPath(), "battle-end-gamemode2.json");
        File.WriteAllText(file, "{\"gamemode\": 2}");
        Environment.SetEnvironmentVariable("DATAEYE_CONFIG_PARAMS", file);
        try
        {
            // In this mode a death first opens pop_window with the revive offer, and the game
            // stays paused at time scale 0 while it is open.
            string shown = Run("key 1", "wait 5", "tap yesBtn", "show");
            Assert.Contains("pop_window(Clone)", shown);
            Assert.Contains("    revive", shown);
            Assert.Equal(0f, Time.timeScale);
            // Declining with noBtn shows the destroyed banner pic_destroy for a while before the
            // fail screen appears.
            shown = Run("tap noBtn", "wait 1", "show");
            Assert.Contains("pic_destroy", shown);
            Assert.DoesNotContain("pop_window(Clone)", shown);
            Assert.DoesNotContain("UI-Fail(Clone)", shown);
            Assert.Contains("UI-Fail(Clone)", Run("wait 3", "show"));
        }
        finally
        {
            // Environment variables are process-wide, so the finally block clears this one even
            // when an assertion fails.
            Environment.SetEnvironmentVariable("DATAEYE_CONFIG_PARAMS", null);
        }
    }

    [Fact]
    public void UnderThirtyPercentHpTheBorderBlinksUntilKeyAFillsIt()
    {
        Race("wz");
        // Hits in a row: the first starts the border's one-second blink, the one under 30% makes it repeat.
        while (Battle.PlayerCar.GetHPPercent() >= 0.3f) Battle.PlayerCar.AddHp(-10);
        // Polls show six times at 0.1 s steps, because a blinking border can be off at any single
        // look; it returns true if any look finds Pic_WarningAround.
        Func<bool> blinks = () => { for (int i = 0; i < 6; i++) if (Run("wait 0.1", "show").Contains("Pic_WarningAround")) return true; return false; };
        // Three seconds is past the one-second blink that the first hit starts, so a border seen
        // now is the repeating blink.
        Run("wait 3");
        Assert.True(blinks());
        // Key A refills HP above 30%, and the following 0.6 s of polling must then find no border.
        Run("key A", "wait 1");
        Assert.False(blinks());
    }

    [Fact]
    public void KeyAFillsHpAndNitrogenAndKeyKCallsTheEnemyPlane()
    {
        Race("wz");
        // Holding F for four seconds burns nitrogen, so the gauge is below full before key A is
        // pressed.
        Run("hold F", "wait 4", "free F");
        // Losing 50 HP takes the bar off full, so HpBar (1), the full bar, is missing from show.
        Battle.PlayerCar.AddHp(-50);
        Assert.DoesNotContain("HpBar (1)", Run("show"));
        Assert.True(Battle.PlayerCar.GetNitrogenPercentage() < 1f);
        Assert.Contains("HpBar (1)", Run("key A", "show"));
        Assert.Equal(1f, Battle.PlayerCar.GetNitrogenPercentage());
        // Key K calls the enemy plane, which appears under the camera-follow layer within a
        // second.
        Run("key K", "wait 1");
        Assert.NotNull(GameObject.Find("GameScene/CameraFollowLayer/Item_PlaneByParticipant(Clone)"));
    }
}
