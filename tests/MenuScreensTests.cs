/*
 * Exercises the main menu's side screens by booting an edited save, entering the menu and
 * scripting taps, slides and key presses through BootTests.Run. Assertions check both the dumped
 * UI tree and the JSON files the game writes to the save folder. Menu gives the user a name before
 * entering, while the name-dialog test calls Enter on a save with no name so that the dialog
 * appears. Read and User parse the file from disk on every call, so they see what the game last
 * wrote rather than in-memory state.
 */
using System;
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

// The main menu's side screens: name, daily sign-in, activity, mail, settings, about, raffle,
// rank, lottery, achievements, exit.
public class MenuScreensTests
{
    static DataManager Data { get { return CInstance<DataManager>.GetInstance(); } }
    static GameManager Game { get { return CInstance<GameManager>.GetInstance(); } }

    // Boots a save past the tutorial (edited by the fields) and enters the main menu; returns the save folder.
    static string Menu(params (string key, int value)[] fields)
    {
        // SaveFolder writes a fresh save with the given fields and returns its folder.
        string dir = BootTests.SaveFolder(fields);
        JsonData user = Read(dir, "userData");
        user["name"] = "tester";
        File.WriteAllText(Path.Combine(dir, "userData.json"), user.ToJson());
        return Enter(dir);
    }

    static string Enter(string dir)
    {
        // Boot restarts the game; the first wait covers start-up before Enter is tapped, the
        // second the menu loading.
        ConsolePlayer.Boot();
        BootTests.Run("wait 6", "tap Enter", "wait 6");
        return dir;
    }

    static JsonData Read(string dir, string file)
    {
        return JsonMapper.ToObject(File.ReadAllText(Path.Combine(dir, file + ".json")));
    }

    /// <summary>
    /// Values come back as their JSON text, so numbers are compared as strings such as "1".
    /// </summary>
    static string User(string dir, string key) { return Read(dir, "userData")[key].ToString(); }

    [Fact]
    public void TheNameDialogRefusesBadNamesAndSavesAGoodOne()
    {
        // No name is written here, so the name dialog opens on entering the menu.
        string dir = BootTests.SaveFolder(("guidance", -1), ("IsGuideOver", 1));
        Enter(dir);
        // Three refusals in turn: an empty box, a three-letter name, and a name with a refused
        // word.
        Assert.Contains("昵称不能为空！", BootTests.Run("tap Btn_Confirm", "show"));
        Assert.Contains("名字过短，请重新输入！", BootTests.Run("type Lab_TextBox abc", "tap Btn_Confirm", "show"));
        Assert.Contains("名字存在非法字符，请重新输入！", BootTests.Run("type Lab_TextBox 我是管理员", "tap Btn_Confirm", "show"));
        // Btn_Random fills the box with a name the test cannot predict, so it reads the value
        // straight from the input.
        BootTests.Run("tap Btn_Random");
        string name = GameObject.Find("UI-Main(Clone)").transform.Find("UI-Name/Pic_Shade/Pic_NameFrame/NameInput/Lab_TextBox").GetComponent<UIInput>().value;
        Assert.False(string.IsNullOrEmpty(name));
        string shown = BootTests.Run("tap Btn_Confirm", "show");
        Assert.Contains("Lab_PlayerName \"" + name + "\"", shown);
        Assert.DoesNotContain("Btn_Confirm", shown);
        Assert.Equal(name, User(dir, "name"));
    }

    [Fact]
    public void TheDailyRewardIsClaimedOnceADay()
    {
        string dir = Menu(("guidance", -1), ("isGuideYueKa", 1));
        int money = Data.playerData.money;
        // The sign-in effect shows because today's reward has not been taken.
        Assert.Contains("effect_denglujiangli(Clone)", BootTests.Run("show"));
        BootTests.Run("tap pic_1", "wait 1");
        // The first claim adds 1000 money and both counters move to 1 in the saved user data.
        Assert.Equal((money + 1000).ToString(), User(dir, "money"));
        Assert.Equal("1", User(dir, "dailyRewardCount"));
        Assert.Equal("1", User(dir, "DailyIsReward"));
        // A second tap on the same day is reported as disabled.
        Assert.Contains("disabled", BootTests.Run("tap pic_1"));
        // Reopening through Darly and tapping pic_2 shows the claimed mark and no effect, and
        // money stays at the first claim.
        string shown = BootTests.Run("tap btn_close", "tap Darly", "wait 0.1", "tap pic_2", "wait 0.1", "show");
        Assert.Contains("pic_get", shown);
        Assert.DoesNotContain("effect_denglujiangli", shown);
        Assert.Equal((money + 1000).ToString(), User(dir, "money"));
    }

    [Fact]
    public void TheActivityWindowShowsWhatWasBought()
    {
        // The fields mark the month card and the gift pack as bought, which the window shows as a
        // claim button and a bought label.
        Menu(("guidance", -1), ("isBuyYimao", 1), ("monthisBuy", 1), ("monthRewardCount", 3));
        string shown = BootTests.Run("tap Darly", "wait 0.1", "show");
        Assert.Contains("Lab_day \"28\"", shown);
        Assert.Contains("Lab1 \"领  取\"", shown);
        Assert.Contains("Lab1 \"已购买\"", shown);
    }

    [Fact]
    public void TheMailboxOpensAndCloses()
    {
        Menu(("guidance", -1));
        Assert.Contains("UI-Mail(Clone)", BootTests.Run("tap Mail", "wait 0.1", "show"));
        Assert.DoesNotContain("UI-Mail(Clone)", BootTests.Run("tap Btn_Exit", "wait 0.1", "show"));
    }

    [Fact]
    public void TheSettingsSliderSavesTheMusicVolumeAndChangeSwapsThePanel()
    {
        string dir = Menu(("guidance", -1));
        BootTests.Run("tap Gear", "wait 0.1", "slide slide 0.4");
        // Compared to three decimal places, since the slider value is a float.
        Assert.Equal(0.4f, float.Parse(User(dir, "musicValue")), 3);
        Assert.Equal(0.4f, Game.BGM.volume, 3);
        // btn_change replaces the settings panel rather than opening over it.
        string shown = BootTests.Run("tap btn_change", "wait 0.1", "show");
        Assert.Contains("UI_change(Clone)", shown);
        Assert.DoesNotContain("UI-Set(Clone)", shown);
        Assert.DoesNotContain("UI-Set(Clone)", BootTests.Run("tap Gear", "wait 0.1", "tap but_close", "wait 0.1", "show"));
    }

    [Fact]
    public void TheReopenedSettingsShowTheLastVolumeSet()
    {
        string dir = Menu(("guidance", -1));
        BootTests.Run("tap Gear", "wait 0.1", "slide slide 0.3", "tap but_close", "wait 0.1");
        BootTests.Run("tap Gear", "wait 0.1", "slide slide 0.5", "tap but_close", "wait 0.1");
        // The reopened slider shows the last saved value, 0.5, not the earlier 0.3.
        Assert.Contains("slide (0.5)", BootTests.Run("tap Gear", "wait 0.1", "show"));
        Assert.Equal(0.5f, float.Parse(User(dir, "musicValue")), 3);
    }

    [Fact]
    public void AboutOpensFromTheMenuAndFromSettingsAndCloses()
    {
        Menu(("guidance", -1));
        // The path prefix picks the menu's about button; the settings panel has its own under
        // pic_bg.
        Assert.Contains("UI-about(Clone)", BootTests.Run("tap MainUI/but_about", "wait 0.1", "show"));
        Assert.DoesNotContain("UI-about(Clone)", BootTests.Run("tap but_close", "wait 0.1", "show"));
        string shown = BootTests.Run("tap Gear", "wait 0.1", "tap pic_bg/but_about", "wait 0.1", "show");
        Assert.Contains("UI-about(Clone)", shown);
        Assert.DoesNotContain("UI-Set(Clone)", shown);
    }

    [Fact]
    public void TheRaffleSpinsFreeOnceThenForFiveGoldAndGrantsTheDrawnPrize()
    {
        // 4 gold is too little for a paid spin, which the second spin below relies on.
        string dir = Menu(("guidance", -1), ("gold", 4));
        Assert.Contains("每日首次免费", BootTests.Run("tap raffie/Btn", "wait 0.1", "show"));
        int money = Data.playerData.money, parts = Data.playerData.CarPart + Data.playerData.WeaPart;
        // Twelve seconds lets the spin finish and the prize be granted.
        BootTests.Run("tap begin", "wait 12");
        Assert.Equal("0", User(dir, "FreeRafNum"));
        Transform grid = GameObject.Find("UI-Main(Clone)").transform.Find("Raf/grid");
        // The prize tier is one plus the index of the last of the 8 grid cells whose third child
        // is active, and 0 if none is.
        int tier = 0;
        for (int i = 0; i < 8; i++) if (grid.GetChild(i).GetChild(2).gameObject.activeSelf) tier = i + 1;
        var row = LocalData.GetTableLine("raf", tier.ToString());
        int num = int.Parse(row["goodsNum"]);
        // The prize's goods id decides which saved value must have grown: money, gold from the
        // starting 4, the sum of the two part counts, or otherwise the id in weaponDict.json.
        switch (row["goodsID"])
        {
            case "10001": Assert.Equal((money + num).ToString(), User(dir, "money")); break;
            case "10003": Assert.Equal((4 + num).ToString(), User(dir, "gold")); break;
            case "10201": case "10301":
                Assert.Equal(parts + num, int.Parse(User(dir, "CarPart")) + int.Parse(User(dir, "WeaPart"))); break;
            default: Assert.Contains(row["goodsID"], File.ReadAllText(Path.Combine(dir, "weaponDict.json"))); break;
        }
        // Gold goes back to 4 in case the prize was gold, so the next spin is again too poor.
        Data.playerData.gold = 4;
        // Game state changes are logged to standard error, so it is captured and restored in
        // finally even if Run throws.
        TextWriter err = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);
        try { BootTests.Run("tap begin", "wait 1"); } finally { Console.SetError(err); }
        Assert.Equal(4, Data.playerData.gold);
        // The refused spin opens a dialog state instead and leaves gold at 4.
        Assert.Contains("Add GameState:EGameStateDiaglg", log.ToString());
    }

    [Fact]
    public void TheRankListsTheRivalsAndThePlayersBestScore()
    {
        // On a device whose numbers use a decimal comma, the day's modifier (at most 2.2) still reads as written.
        string dir = Menu(("guidance", -1), ("MaxEndlessScore", 9000));
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        string shown;
        try { shown = BootTests.Run("tap RankingPoints/Btn", "wait 1", "show"); }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        // RankData holds rivals as "name;score" entries separated by colons, one per row of the
        // rank table.
        string[] rivals = User(dir, "RankData").Split(':');
        foreach (var row in LocalData.GetTable("rank").Values)
            Assert.Contains(rivals, r => r.StartsWith(row["name"] + ";") && int.Parse(r.Split(';')[1]) <= int.Parse(row["maxPoint"]) * 2.2f);
        Assert.Equal(LocalData.GetTable("rank").Count, rivals.Length);
        // The place is one plus the rivals scoring strictly above 9000, so a tie does not push the
        // player down; two rivals at 9500 give place 3.
        int place = 1;
        foreach (string r in rivals) if (int.Parse(r.Split(';')[1]) > 9000) place++;
        Assert.Contains("lab_name \"tester\"", shown);
        Assert.Contains("lab_num \"9000\"", shown);
        // The indentation must match the dump, where the place label sits under the Down node.
        Assert.Contains("Down\n          lab_num \"" + place + "\"", shown);
        Assert.DoesNotContain("Rank_Grid", BootTests.Run("tap Rank/Btn_Close", "show"));
    }

    [Fact]
    public void TheLotteryPanelShows()
    {
        Menu(("guidance", -1));
        Assert.Contains("UI-lottery", BootTests.Run("tap lottery/Btn", "wait 0.1", "show"));
    }

    [Fact]
    public void AchievementsShowTheEquippedCarsCareerFromItsSave()
    {
        string dir = BootTests.SaveFolder(("guidance", -1));
        // The car data is edited before Enter, so the game loads these career values at boot.
        JsonData cars = Read(dir, "carDict");
        cars["carDict"][0]["AllMileage"] = 1234;
        cars["carDict"][0]["DamageCount"] = 7;
        File.WriteAllText(Path.Combine(dir, "carDict.json"), cars.ToJson());
        Enter(dir);
        // The achievement screen is opened through its game state rather than by a tap.
        Game.AddGameState(GameState.EGameStateCarAttrbute);
        string shown = BootTests.Run("wait 0.1", "show");
        // Line1's first item shows the mileage; Line9 shows 0 and then the damage count, 7.
        Assert.Contains("Line1\n              Item1\n                Lab_Text \"1234\"", shown);
        Assert.Contains("Line9\n              Item1\n                Lab_Text \"0\"\n              Item2\n                Lab_Text \"7\"", shown);
        Assert.DoesNotContain("UI-Achievement(Clone)", BootTests.Run("tap Btn_Fanhui", "wait 0.1", "show"));
    }

    [Fact]
    public void EscapeOpensTheExitDialogAndTheBackButtonQuitsKeepingTheSave()
    {
        string dir = Menu(("guidance", -1));
        // The exit dialog pauses the game with timeScale 0, and "no" sets it back to 1.
        Assert.Contains("UI-exit(Clone)", BootTests.Run("key Escape", "wait 0.1", "show"));
        Assert.Equal(0f, Time.timeScale);
        Assert.DoesNotContain("UI-exit(Clone)", BootTests.Run("tap but_no", "wait 0.1", "show"));
        Assert.Equal(1f, Time.timeScale);
        // The Home key also opens the exit dialog, and "yes" asks the engine loop to quit.
        BootTests.Run("key Home", "wait 0.1", "tap but_yes");
        Assert.True(EngineLoop.QuitRequested);
        // After a reboot the named control button quits as well, and the name is still in the
        // save.
        Enter(dir);
        BootTests.Run("tap \"Control - Colored Button\"");
        Assert.True(EngineLoop.QuitRequested);
        Assert.Equal("tester", User(dir, "name"));
    }
}
