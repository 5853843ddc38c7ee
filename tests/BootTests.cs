/*
 * Drives the game through ConsolePlayer to test the start-up path: splash, login, loading screen,
 * main menu or tutorial battle. Each test first points UNITY_PERSISTENT_DATA_PATH at a fresh temp
 * folder, optionally seeds it with a save, then boots and feeds scripted commands through Run.
 * Assertions check the concatenated "show" output, the GameManager and DataManager singletons, and
 * the JSON files left in the folder. The variable and the singletons are process-wide, so test
 * parallelization is switched off.
 */
using System;
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The build and the start: boot, login, loading screen, main menu.
public class BootTests
{
    /// <summary>
    /// Makes a unique empty folder (the "N" format gives 32 hex digits with no hyphens) and routes
    /// persistent data there. It must run before ConsolePlayer.Boot, since the boot writes its save
    /// files into this folder.
    /// </summary>
    public static string NewSaveFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        return dir;
    }

    // A new folder holding the default save, changed by the given fields (e.g. guidance -1: past the tutorial).
    public static string SaveFolder(params (string key, int value)[] fields)
    {
        string dir = NewSaveFolder();
        // Default data files are read from Resources/Data under EngineLoop.BaseDirectory and
        // copied unchanged.
        string data = Path.Combine(EngineLoop.BaseDirectory, "Resources", "Data");
        foreach (string f in new[] { "carDict", "weaponDict", "level" })
            File.Copy(Path.Combine(data, f + ".json"), Path.Combine(dir, f + ".json"));
        // userData.json is copied like the others, then its fields are edited in place.
        File.Copy(Path.Combine(data, "userData.json"), Path.Combine(dir, "userData.json"));
        SaveUser(dir, fields);
        return dir;
    }

    // Changes fields of the save folder's userData.json.
    public static void SaveUser(string dir, params (string key, int value)[] fields)
    {
        string file = Path.Combine(dir, "userData.json");
        JsonData user = JsonMapper.ToObject(File.ReadAllText(file));
        // Assigning through the JsonData indexer overwrites an existing key or adds a missing one,
        // so keys absent from the default save still get written.
        foreach (var f in fields) user[f.key] = f.value;
        File.WriteAllText(file, user.ToJson());
    }

    // A save past the tutorial (today's daily reward taken), changed by the fields, booted and logged in to the menu.
    public static string BootToMenu(params (string key, int value)[] fields)
    {
        // The tutorial-skip and today's-date defaults are written first, so any same key in
        // fields, applied next, overrides them.
        string dir = SaveFolder(("guidance", -1), ("DailyIsReward", 1), ("dayOfMonth", DateTime.Now.Day), ("month", DateTime.Now.Month));
        SaveUser(dir, fields);
        ConsolePlayer.Boot();
        // By 6 seconds the splash has given way to login. After Enter, the loading screen needs
        // about 1+5 seconds before the menu appears, as the test below shows.
        Run("wait 6", "tap Enter", "wait 6");
        return dir;
    }

    // From the menu of such a save: the mode (wz endless, tz challenge), Race, then S seconds.
    public static string Race(string mode, int seconds, params (string key, int value)[] fields)
    {
        string dir = BootToMenu(fields);
        Run("tap Btn_Start", "tap " + mode, "wait 1", "tap Btn_Race", "wait " + seconds);
        return dir;
    }

    /// <summary>
    /// Output of each command is appended in order, and all commands act on the one booted game.
    /// </summary>
    public static string Run(params string[] lines)
    {
        string shown = "";
        foreach (string line in lines) shown += ConsolePlayer.Execute(line);
        return shown;
    }

    static DataManager Data { get { return CInstance<DataManager>.GetInstance(); } }

    [Fact]
    public void BootShowsTheSplashThenTheLoginScreenAndCreatesTheSave()
    {
        string dir = NewSaveFolder();
        ConsolePlayer.Boot();
        // At 2 seconds the splash is still showing.
        Assert.Contains("UI-counsel(Clone)", Run("wait 2", "show"));
        string shown = Run("wait 4", "show");
        Assert.DoesNotContain("UI-counsel(Clone)", shown);
        Assert.Contains("UILogin(Clone)", shown);
        Assert.Equal(GameState.EGameStateLogin, CInstance<GameManager>.GetInstance()._curGameState);
        foreach (string f in new[] { "userData", "carDict", "weaponDict", "level" })
            Assert.True(File.Exists(Path.Combine(dir, f + ".json")), f);
        Assert.True(GameObject.Find("UILogin(Clone)").GetComponent<UILogin>().effectAudio.isPlaying);
    }

    [Fact]
    public void EnterUpdatesTheDayCountersAndLoadsTheMainMenu()
    {
        // The last login was on another day of another month: the day counts once.
        string dir = SaveFolder(("guidance", -1), ("dayOfMonth", 0), ("month", DateTime.Now.Month % 12 + 1), ("dayCount", 3), ("FreeRafNum", 0));
        ConsolePlayer.Boot();
        string shown = Run("wait 6", "tap Enter", "wait 1", "show");
        Assert.Contains("UILoading(Clone)", shown);
        shown = Run("wait 5", "show");
        Assert.Contains("UI-Main(Clone)", shown);
        Assert.DoesNotContain("UILoading(Clone)", shown);
        // The player's money appears quoted in the menu's shown output.
        Assert.Contains("\"" + Data.playerData.money + "\"", shown);
        JsonData user = JsonMapper.ToObject(File.ReadAllText(Path.Combine(dir, "userData.json")));
        // dayCount 3 becomes 4 and FreeRafNum 0 becomes 1. The stored month was Now.Month % 12 +
        // 1, the next month (December wraps to 1), and is replaced by today's.
        Assert.Equal("4", user["dayCount"].ToString());
        Assert.Equal(DateTime.Now.Day.ToString(), user["dayOfMonth"].ToString());
        Assert.Equal(DateTime.Now.Month.ToString(), user["month"].ToString());
        Assert.Equal("1", user["FreeRafNum"].ToString());
    }

    [Fact]
    public void ANewPlayersEnterIsRoutedToTheTutorialBattle()
    {
        // No save is seeded here, so the boot creates its own.
        NewSaveFolder();
        ConsolePlayer.Boot();
        Run("wait 6", "tap Enter", "wait 1");
        Assert.Equal(101, Data.SceneID);
        Assert.Equal(GameState.EGameStateBattle, CInstance<GameManager>.GetInstance()._curGameState);
    }
}
