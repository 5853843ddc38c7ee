/*
 * Follows the tutorial by the step number the game saves as guidance in userData.json, reading it
 * after each group of taps. The first test starts from a new save and goes through the tutorial
 * battle to step 8 in the menu. The second starts at step 8 and goes to 17, then boots again on
 * the same folder, where the daily board and the name dialog close the guidance with -1.
 */
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

// The new player's guidance: the talk screen, the tutorial battle and the menu steps.
public class GuidanceTests
{
    static string Run(params string[] lines) { return BootTests.Run(lines); }

    /// <summary>
    /// Re-reads the file on each call, so each step check sees the latest save.
    /// </summary>
    static JsonData User(string dir) { return JsonMapper.ToObject(File.ReadAllText(Path.Combine(dir, "userData.json"))); }

    /// <summary>
    /// ToString gives the number as text, which is why the steps are compared as strings such as
    /// "6" and "-1".
    /// </summary>
    static string Guidance(string dir) { return User(dir)["guidance"].ToString(); }

    [Fact]
    public void NewPlayersEnterGuidesThroughTheTutorialBattleAndItsClearingToTheMenu()
    {
        string dir = BootTests.NewSaveFolder();
        ConsolePlayer.Boot();
        string shown = Run("wait 10", "tap Enter", "wait 10", "show");
        Assert.Contains("BattleFieldMainUI(Clone)", shown);
        Assert.Contains("欢迎来到战车世界", Run("wait 8", "show"));
        // Five taps on Pic_Shade, eight seconds apart, step through the talk screen to step 6.
        for (int i = 0; i < 5; i++) Run("tap Pic_Shade", "wait 8");
        Assert.Equal("6", Guidance(dir));
        // Between steps, no guidance UI is left open.
        Assert.True(CInstance<GameManager>.GetInstance().uiGuidance == null);
        shown = Run("press Bnt_Run", "wait 10", "show");
        Assert.Contains("前方出现敌人", shown);
        // Leaving the tutorial battle through pause and Exit moves the guidance to step 7 and
        // opens the finish screen.
        Run("tap Pic_Shade", "wait 5", "tap Bnt_Pause", "wait 1", "tap Btn_Exit", "wait 8");
        Assert.Equal("7", Guidance(dir));
        shown = Run("show");
        Assert.Contains("BattleFieldFinishUI(Clone)", shown);
        Assert.Contains("点击返回回到主界面", shown);
        shown = Run("tap Btn_Back", "wait 12", "show");
        Assert.Contains("UI-Main(Clone)", shown);
        Assert.Contains("点击改装按钮进入车库", shown);
        Assert.Equal("8", Guidance(dir));
    }

    [Fact]
    public void MenuGuideLeadsThroughGarageAndChallengeThenTheDailyBoardEndsItWithTheNameDialog()
    {
        string dir = BootTests.SaveFolder(("guidance", 8));
        ConsolePlayer.Boot();
        // Entering the garage from the menu moves the guidance from step 8 to step 9.
        Run("wait 10", "tap Enter", "wait 8", "tap Tool", "wait 8");
        Assert.Equal("9", Guidance(dir));
        Assert.Contains("这里是车库", Run("show"));
        Run("tap Pic_Shade", "wait 6", "tap CarRefit", "wait 6", "tap CarRefit", "wait 1");
        // The refit tab, back in its menu once its step is done, no longer completes the next one.
        Assert.Equal("11", Guidance(dir));
        Run("tap CarWeapon", "wait 6", "tap CarScrawl", "wait 4");
        Assert.Equal("13", Guidance(dir));
        // Btn_Start, then the tz challenge button, leads to the map at step 15.
        Run("tap Btn_Start", "wait 4", "tap tz", "wait 12");
        Assert.Equal("15", Guidance(dir));
        Assert.Contains("UI-map(Clone)", Run("show"));
        string shown = Run("tap Btn_Race", "wait 10", "show");
        Assert.Contains("BattleFieldMainUI(Clone)", shown);
        Assert.Contains("完成这里的任务目标", shown);
        Run("tap Pic_Shade", "wait 1");
        Assert.Equal("17", Guidance(dir));

        // Booting again on the same save shows the daily reward board; collecting the reward and
        // then closing the board ends the guidance, with guidance -1 and IsGuideOver 1.
        ConsolePlayer.Boot();
        shown = Run("wait 10", "tap Enter", "wait 10", "show");
        Assert.Contains("UI-active(Clone)", shown);
        Assert.Contains("点击领取今天的奖励", shown);
        shown = Run("tap pic_1", "wait 2", "tap btn_close", "wait 2", "show");
        Assert.Equal("-1", Guidance(dir));
        Assert.Equal("1", User(dir)["IsGuideOver"].ToString());
        Assert.Contains("UI-Name", shown);
    }
}
