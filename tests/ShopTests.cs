/*
 * Boots saves whose DataEye params file picks a game mode or turns on the log, then drives the
 * shop, the activity offers, the pop-up dialogs and GameDebug. A purchase is checked in two steps:
 * a log line "U8SDK pay (unpaid): product N " shows what was ordered with nothing granted, then
 * Pay calls the SDK's success handler and the test checks the grant in PlayerData and the saved
 * files. Log lines are collected per test instance through Application.logMessageReceived, which
 * the constructor subscribes and Dispose removes along with the environment variable and the temp
 * file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;

// The shop, the paid offers, the game's dialogs and GameDebug. The U8 stand-in answers unpaid;
// a paid answer is the test's own call of the game's success handler.
public class ShopTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test starts with an empty log.
    /// </summary>
    readonly List<string> log = new List<string>();
    /// <summary>
    /// Static so the static Params helper can record the file that Dispose deletes.
    /// </summary>
    static string paramsFile;

    public ShopTests() { Application.logMessageReceived += Collect; }

    public void Dispose()
    {
        Application.logMessageReceived -= Collect;
        Environment.SetEnvironmentVariable("DATAEYE_CONFIG_PARAMS", null);
        if (paramsFile != null) File.Delete(paramsFile);
    }

    void Collect(string text, string stack, LogType type) { log.Add(text); }

    // A save past the tutorial (today's daily reward taken), in the given game mode, logged in to the menu.
    static string BootToMenu(int gameMode, params (string key, int value)[] fields)
    {
        // Today's day and month are written with the claim flag so the game counts the reward as
        // already taken today.
        string dir = BootTests.SaveFolder(("guidance", -1), ("DailyIsReward", 1), ("dayOfMonth", DateTime.Now.Day), ("month", DateTime.Now.Month));
        BootTests.SaveUser(dir, fields);
        // The params file is set before Boot starts the game.
        Params("{\"gamemode\":" + gameMode + "}");
        ConsolePlayer.Boot();
        Run("wait 6", "tap Enter", "wait 6");
        return dir;
    }

    static void Params(string json)
    {
        // A fresh Guid gives every call its own file name.
        paramsFile = Path.Combine(Path.GetTempPath(), "dataeye-" + Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(paramsFile, json);
        Environment.SetEnvironmentVariable("DATAEYE_CONFIG_PARAMS", paramsFile);
    }

    static string Run(params string[] lines) { return BootTests.Run(lines); }

    /// <summary>
    /// An empty result is passed to the success handler, which grants the order the game last
    /// placed.
    /// </summary>
    static void Pay() { U8SDKInterface.Instance.OnPaySuc(new U8PayResult()); }

    static PlayerData Player { get { return CInstance<DataManager>.GetInstance().playerData; } }

    static JsonData Saved(string dir, string file) { return JsonMapper.ToObject(File.ReadAllText(Path.Combine(dir, file + ".json"))); }

    /// <summary>
    /// The trailing space keeps product 20000 from matching an order for 200001.
    /// </summary>
    bool Ordered(int productId) { return log.Exists(l => l.StartsWith("U8SDK pay (unpaid): product " + productId + " ")); }

    [Fact]
    public void ShopListsPacksByTabAndGrantsMoneyOnlyWhenPaid()
    {
        string dir = BootToMenu(1);
        string shown = Run("tap money_Btn", "wait 1", "show");
        Assert.Contains("Btn_Dollar (on)", shown);
        Assert.Contains("Lab_ItemNum \"美金x6000\"", shown);
        Assert.Contains("Lab_ItemNum \"金砖x130\"", shown);
        Assert.DoesNotContain("月卡", shown);
        int money = Player.money;
        // The first frame of the dollar tab is the 6000 money pack, product 200001.
        Run("tap \"Btn_Dollar/Item_Shop(Clone)/Btn_ItemFrame#1\"", "wait 1");
        Assert.True(Ordered(200001));
        Assert.Equal(money, Player.money);
        Pay();
        Assert.Equal(money + 6000, Player.money);
        Assert.Equal((money + 6000).ToString(), Saved(dir, "userData")["money"].ToString());
        Assert.Contains("Lab_Dollar \"" + (money + 6000) + "\"", Run("tap Btn_Exit", "wait 1", "show"));
        // dollar_Btn opens the shop on the gold tab.
        Assert.Contains("Btn_Gold (on)", Run("tap dollar_Btn", "wait 1", "show"));
    }

    [Fact]
    public void ActivityMonthCardGiftPackAndCarAreGrantedWhenPaidAfterAnUnpaidTry()
    {
        string dir = BootToMenu(1, ("isGuideYueKa", 1));
        // The first visit is closed unbought; the second visit orders the month card.
        Run("tap Darly", "wait 1", "tap pic_month/gold/pic_buy", "wait 1", "tap btn_close", "wait 1");
        Run("tap Darly", "wait 1", "tap pic_month/gold/pic_buy", "wait 1");
        Assert.True(Ordered(300001));
        Assert.Equal(0, Player.monthIsBuy);
        Pay();
        Assert.Equal("1", Saved(dir, "userData")["monthisBuy"].ToString());
        Assert.Contains("购买成功", Run("wait 1", "show"));
        int gold = Player.gold;
        // Once bought, pic_buy claims 10 gold, and a second tap that day grants nothing.
        Run("tap Btn_OK", "tap pic_month/gold/pic_buy", "wait 1");
        Assert.Equal(gold + 10, Player.gold);
        Assert.Contains("Lab1 \"已领取\"", Run("tap pic_month/gold/pic_buy", "show"));
        Assert.Equal(gold + 10, Player.gold);
        Assert.Equal("1", Saved(dir, "userData")["monthRewardCount"].ToString());
        int money = Player.money;
        // gold was read before the 10 gold claim, so gold + 20 means the gift pack added 10 gold
        // as well as 5000 money.
        Run("tap pic_gift1/pic_one/dollar/pic_rmb/pic_buy", "wait 1");
        Pay();
        Assert.Equal(money + 5000, Player.money);
        Assert.Equal(gold + 20, Player.gold);
        Assert.Equal("1", Saved(dir, "userData")["isBuyYimao"].ToString());
        // The car offer, product 300005, adds car 1006 and unlocks map 105.
        Run("wait 1", "tap Btn_OK", "tap pic_car/pic_one/pic_rmb/pic_buy", "wait 1");
        Assert.True(Ordered(300005));
        Pay();
        Assert.Contains("黑蝠战车", Run("wait 1", "show"));
        Assert.Contains("1006", File.ReadAllText(Path.Combine(dir, "carDict.json")));
        Assert.Contains("{\"id\":105,\"state\":1", File.ReadAllText(Path.Combine(dir, "level.json")));
    }

    [Fact]
    public void TooLittleGoldInGameModeTwoOrdersTheGoldPack()
    {
        string dir = BootToMenu(2, ("isGuideCheShen", 1));
        // In game mode two a gold shortage places an order for the gold pack instead of showing
        // the refusal text.
        string shown = Run("tap Btn_Start", "tap wz", "wait 1", "tap \"Btn_Mini Map3\"", "tap Btn_Confirm", "wait 1", "show");
        Assert.True(Ordered(100001));
        Assert.DoesNotContain("金砖不足", shown);
        Assert.Equal(20, Player.gold);
        // Paying adds 60 gold, taking 20 to 80 in memory and in the save.
        Pay();
        Assert.Equal(80, Player.gold);
        Assert.Equal("80", Saved(dir, "userData")["gold"].ToString());
    }

    [Fact]
    public void GameModeTwoShowsTheGiftWindowsAndThePaidOfferDialog()
    {
        string dir = BootToMenu(2, ("isGuideYueKa", 0));
        // Entering with isGuideYueKa 0 in mode two shows gift2 at once and saves isGuideCheShen as
        // 1.
        Assert.Contains("gift2_window(Clone)", Run("show"));
        Assert.Equal("1", Saved(dir, "userData")["isGuideCheShen"].ToString());
        Assert.Contains("gift1_window(Clone)", Run("tap Darly", "wait 1", "tap btn_close", "wait 1", "show"));
        GameManager game = CInstance<GameManager>.GetInstance();
        // The dialog shows the product's offer and price; noBtn closes it without an order.
        game.BuyByProductIdDialog(300008);
        string shown = Run("wait 1", "show");
        Assert.Contains("revive", shown);
        Assert.Contains("lab_num \"2元\"", shown);
        Assert.DoesNotContain("pop_window", Run("tap noBtn", "wait 1", "show"));
        bool supplied = false;
        // The callback runs only when payment succeeds, not when the order is placed.
        game.BuyByProductIdDialog(300006, () => supplied = true);
        Run("wait 1", "tap yesBtn");
        Assert.True(Ordered(300006));
        Assert.False(supplied);
        Pay();
        Assert.True(supplied);
        Assert.DoesNotContain("pop_window", Run("wait 1", "show"));
    }

    [Fact]
    public void ShowLogOneStartsGameDebugCollectingTheLog()
    {
        BootTests.NewSaveFolder();
        Params("{\"showLog\":1}");
        ConsolePlayer.Boot();
        Run("wait 6");
        GameDebug debug = GameObject.Find("GameDebug").GetComponent<GameDebug>();
        Debug.Log("GameDebug test line");
        // logdatas is private, so reflection reads it to see that the line was collected.
        var logs = (IList)typeof(GameDebug).GetField("logdatas", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(debug);
        Assert.True(logs.Count > 0);
        // A non-white colour is set so the check shows that GameDebug puts GUI.color back to
        // white.
        GUI.color = Color.blue;
        Run("wait 1");
        Assert.True(GUI.color == Color.white);
    }
}
