using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

// Issue 10: the end of a battle: clearing, fail screen, pause, death and revive, battle keys.
public class BattleEndTests
{
    static string BootToMenu(params (string key, int value)[] fields)
    {
        string dir = BootTests.SaveFolder(("guidance", -1), ("DailyIsReward", 1), ("dayOfMonth", System.DateTime.Now.Day), ("month", System.DateTime.Now.Month));
        BootTests.SaveUser(dir, fields);
        ConsolePlayer.Boot();
        Run("wait 6", "tap Enter", "wait 6");
        return dir;
    }

    static string Run(params string[] lines) { return BootTests.Run(lines); }

    static DataManager Data { get { return CInstance<DataManager>.GetInstance(); } }

    // The end of a run as coGameOver leaves it, for the given map and mode.
    static void EndRun(int scene, GameMode mode, int score, int distance, GameState state)
    {
        Data.SceneID = scene;
        Data.mode = mode;
        BattleFieldManager battle = CInstance<BattleFieldManager>.GetInstance();
        battle.battleConfig = new BattleConfig();
        BattleClearingData clearing = battle.GetClearingData();
        clearing.Score = score;
        clearing.Distance = distance;
        clearing.HistoryMaxScore = Data.GetScoreBySceneID(scene);
        clearing.RewardGold = score / 50 + distance / 20;
        CInstance<GameManager>.GetInstance().AddGameState(state);
    }

    static JsonData Save(string dir, string file) { return JsonMapper.ToObject(File.ReadAllText(Path.Combine(dir, file))); }

    [Fact]
    public void ClearingCountsUpAddsTheMapBonusAndSavesScoreMoneyLevelAndCar()
    {
        string dir = BootToMenu(("EasyOkIndex", 9));
        EndRun(102, GameMode.ENDLESS_MODE, 30000, 1000, GameState.EGameStateBattleClearing);
        Assert.Contains("Lab_NumJiangli \"0(+10%)\"", Run("wait 1", "show"));
        string shown = Run("wait 2", "show");
        Assert.Contains("Lab_NumThisScore \"33000(+10%)\"", shown);
        Assert.Contains("Lab_NumDistance \"1000 米\"", shown);
        Assert.Contains("Lab_NumJiangli \"715(+10%)\"", shown);
        Assert.Equal(33000, (int)Save(dir, "level.json")["levelDict"][1]["score"]);
        Assert.Equal(33000, (int)Save(dir, "userData.json")["MaxEndlessScore"]);
        Assert.Equal(5715, (int)Save(dir, "userData.json")["money"]);
        Assert.Contains("UI-Main(Clone)", Run("tap Btn_Back", "wait 6", "show"));
        Assert.NotNull(Data.GetCarByID(1004));
        Data.OnState = LevelState.easy;
        EndRun(210, GameMode.CHALLENGE_MODE, 500, 200, GameState.EGameStateBattleClearing);
        Assert.Contains("UI-map(Clone)", Run("wait 1", "tap Btn_Next", "tap Btn_Next", "wait 6", "show"));
        Assert.Equal(10, (int)Save(dir, "userData.json")["EasyOkIndex"]);
        Assert.Contains("{\"id\":211,\"state\":1", File.ReadAllText(Path.Combine(dir, "level.json")));
        Assert.NotNull(Data.GetCarByID(1005));
    }

    [Fact]
    public void FailShowsTheCarAndLeadsToTheGarageOrTheSameMapAgain()
    {
        BootToMenu();
        EndRun(201, GameMode.CHALLENGE_MODE, 300, 100, GameState.EGameStateFinal);
        Assert.Contains("CarImg [CarBody_1001]", Run("wait 1", "show"));
        Assert.Contains("UI-Carport(Clone)", Run("tap IntensifyButton", "wait 6", "show"));
        EndRun(201, GameMode.CHALLENGE_MODE, 300, 100, GameState.EGameStateFinal);
        Run("wait 1", "tap AagainButton", "wait 6");
        Assert.Equal(GameState.AgainLevel, CInstance<GameManager>.GetInstance()._curGameState);
        Assert.Equal(201, CInstance<BattleFieldManager>.GetInstance().battleConfig.SceneId);
    }
}
