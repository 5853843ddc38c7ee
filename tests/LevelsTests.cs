/*
 * Drives the game through BootTests' scripted commands (tap, drag, wait, show) from a fresh menu
 * boot, then checks the dumped UI tree, DataManager state and the JSON files written to the save
 * folder. Each test boots its own menu through BootTests.BootToMenu. Commands in later Run calls
 * act on whatever screens earlier calls left open, so the order of taps within a test matters.
 */
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

// The mode chooser, the endless and challenge map screens, and loading into a battle.
public class LevelsTests
{
    /// <summary>
    /// Returns the text printed by any "show" command in the batch, which the asserts search for
    /// node names and label values.
    /// </summary>
    static string Run(params string[] lines) { return BootTests.Run(lines); }

    static DataManager Data { get { return CInstance<DataManager>.GetInstance(); } }

    [Fact]
    public void StartOpensTheModeChooserAndEndlessOpensTheMapScreen()
    {
        BootTests.BootToMenu();
        Assert.Contains("UI-mode", Run("tap Btn_Start", "show"));
        // "button" dismisses the mode chooser without choosing a mode.
        Assert.DoesNotContain("UI-mode", Run("tap button", "show"));
        // "wz" picks endless mode; the one-second wait lets the map screen replace the main menu.
        string shown = Run("tap Btn_Start", "tap wz", "wait 1", "show");
        Assert.Equal(GameMode.ENDLESS_MODE, Data.mode);
        Assert.Contains("UI-Copy(Clone)", shown);
        Assert.DoesNotContain("UI-Main(Clone)", shown);
    }

    [Fact]
    public void EndlessMapUnlocksByMoneyRefusesTooLittleGoldAndRaces()
    {
        string dir = BootTests.BootToMenu();
        Run("tap Btn_Start", "tap wz", "wait 1");
        // Map2 is locked, so tapping it opens the unlock dialog with its money price.
        Assert.Contains("Lab_UnLockNeed \"3000\"", Run("tap \"Btn_Mini Map2\"", "show"));
        Run("tap Btn_Confirm", "wait 1");
        // Confirming spends the 3000, leaving 2000, so the booted save held 5000 money.
        Assert.Equal(2000, Data.playerData.money);
        // The unlock is written at once to level.json, with state 1 for map 102.
        Assert.Contains("{\"id\":102,\"state\":1", File.ReadAllText(Path.Combine(dir, "level.json")));
        // Map3 is priced in gold (50, as the race test shows) and the save has only 20, so the
        // refusal text appears and map 103 stays at state 0.
        string shown = Run("tap \"Btn_Mini Map3\"", "tap Btn_Confirm", "wait 1", "show");
        Assert.Equal(20, Data.playerData.gold);
        Assert.Contains("金砖不足", shown);
        Assert.Contains("{\"id\":103,\"state\":0", File.ReadAllText(Path.Combine(dir, "level.json")));
        // A -400 drag centres Map2, so Race enters scene 102.
        Run("drag \"Btn_Mini Map2\" -400", "tap Btn_Race");
        Assert.Equal(102, Data.SceneID);
    }

    [Fact]
    public void RaceOnALockedMapShowsItsPrice()
    {
        BootTests.BootToMenu();
        Run("tap Btn_Start", "tap wz", "wait 1", "drag \"Btn_Mini Map2\" -400");
        Assert.Contains("Lab_UnLockNeed \"3000\"", Run("tap Btn_Race", "show"));
        // Cancel closes the price dialog before scrolling on to Map3.
        Run("tap Btn_Cancel", "drag \"Btn_Mini Map3\" -400");
        Assert.Contains("Lab_UnLockNeed \"50\"", Run("tap Btn_Race", "show"));
    }

    [Fact]
    public void ChallengeTiersScrollLockAndRaceTheLastEasyMapInDistanceMode()
    {
        // The OK indexes are zero-based: easy 49 shows as 50/50 and hard 1 as 2/50.
        BootTests.BootToMenu(("EasyOkIndex", 49), ("HardOkIndex", 1), ("SuperHardOkIndex", 0));
        string shown = Run("tap Btn_Start", "tap tz", "wait 1", "show");
        Assert.Equal(GameMode.CHALLENGE_MODE, Data.mode);
        Assert.Contains("Lab_amount \"50/50\"", shown);
        Assert.Contains("死亡峡谷50", shown);
        // The counter follows the centred map, so one drag back from map 50 shows 49.
        Assert.Contains("Lab_amount \"49/50\"", Run("drag Item_Map0 150", "show"));
        shown = Run("tap hard", "wait 1", "show");
        Assert.Contains("Lab_amount \"2/50\"", shown);
        Assert.Contains("上一关困难同一关简单关卡完成", shown);
        Assert.Contains("UI-Main(Clone)", Run("tap Btn_Return", "wait 1", "show"));
        // The 50th easy challenge map is scene 250, and racing it switches the mode to distance.
        Run("tap Btn_Start", "tap tz", "wait 1", "tap easy", "wait 1", "tap Btn_Race");
        Assert.Equal(250, Data.SceneID);
        Assert.Equal(GameMode.DISTANCE_MODE, Data.mode);
    }

    [Fact]
    public void RaceLoadsTheBattleAndExitFightReturnsToTheMapScreen()
    {
        BootTests.BootToMenu();
        Run("tap Btn_Start", "tap wz", "wait 1", "tap Btn_Race", "wait 3");
        BattleConfig config = CInstance<BattleFieldManager>.GetInstance().battleConfig;
        Assert.Equal(101, config.SceneId);
        Assert.True(config.IsEndLessType());
        // Menu music is stopped once the battle has loaded.
        Assert.False(CInstance<GameManager>.GetInstance().BGM.isPlaying);
        // The "name" field of the exit data selects which mode's map screen the game returns to.
        JsonData exit = new JsonData();
        exit["name"] = "ENDLESS_MODE";
        CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateExitFight, exit);
        string shown = Run("wait 6", "show");
        Assert.Contains("UI-Main(Clone)", shown);
        Assert.Contains("UI-Copy(Clone)", shown);
        // Exit to the level choice: the menu, then the challenge map screen alone.
        Run("tap Btn_Race", "wait 3");
        exit["name"] = "CHALLENGE_MODE";
        CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateExitToChooseLevel, exit);
        shown = Run("wait 6", "show");
        Assert.Contains("UI-Main(Clone)", shown);
        Assert.Contains("UI-map(Clone)", shown);
        Assert.DoesNotContain("UI-Copy(Clone)", shown);
    }
}
