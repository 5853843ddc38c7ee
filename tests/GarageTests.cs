/*
 * Runs the garage screens from a prepared save and checks what they write back. OpenGarage builds
 * a save folder past the tutorial with a chosen purse and, optionally, car data; it then boots
 * ConsolePlayer and taps from login through the menu into the garage. Run feeds further commands,
 * and Saved, Car and Purse read the JSON the game wrote. The static save field links these
 * helpers, so OpenGarage has to run before any of the readers in a test.
 */
using System;
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

// The garage, opened from the main menu's Tool button as a player does.
public class GarageTests
{
    static string save;

    // A save past the tutorial with the given purse (and carDict text), then login -> menu -> Tool.
    static void OpenGarage(int money, int gold, string carDict = null)
    {
        // guidance -1 is the value a finished tutorial leaves, and the save is dated today with
        // DailyIsReward 1; the route below taps from the menu straight to Tool.
        save = BootTests.SaveFolder(("guidance", -1), ("DailyIsReward", 1), ("isGuideCheShen", 1), ("money", money), ("gold", gold),
            ("month", DateTime.Now.Month), ("dayOfMonth", DateTime.Now.Day));
        // Without carDict text, the car file written by SaveFolder stays as it is.
        if (carDict != null) File.WriteAllText(Path.Combine(save, "carDict.json"), carDict);
        ConsolePlayer.Boot();
        Run("wait 8", "tap Enter", "wait 8", "tap Tool", "wait 2");
    }

    /// <summary>
    /// Only the output of the last line is returned; with no lines it is the empty string.
    /// </summary>
    static string Run(params string[] lines)
    {
        string shown = "";
        foreach (string line in lines) shown = ConsolePlayer.Execute(line);
        return shown;
    }

    static JsonData Saved(string file) { return JsonMapper.ToObject(File.ReadAllText(Path.Combine(save, file + ".json"))); }
    static JsonData Car(int i) { return Saved("carDict")["carDict"][i]; }
    static int Purse(string key) { return (int)Saved("userData")[key]; }

    // The default save with a second car, 1002, owned but not equipped, and the first car's parts at lv.
    static string TwoCars(int engineLv = 0)
    {
        // The first car is read from the game's shipped Resources data; LitJson writes it back
        // compactly, with no spaces, which the exact string matches below need.
        string first = JsonMapper.ToObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "carDict.json")))["carDict"][0].ToJson();
        // The copy becomes car 1002 at index 2, not equipped (state 0), and every value starting
        // with :2001 turns into :2002, so part id 20011 becomes 20021.
        string second = first.Replace("\"index\":1", "\"index\":2").Replace("\"job\":1001", "\"job\":1002").Replace("\"state\":1", "\"state\":0").Replace(":2001", ":2002");
        // This runs after the copy is made, so only the first car's engine, part 20011, gets
        // engineLv, and the second car keeps level 0.
        first = first.Replace("\"id\":20011,\"lv\":0", "\"id\":20011,\"lv\":" + engineLv);
        return "{\"carDict\":[" + first + "," + second + "]}";
    }

    [Fact]
    public void TabsSwitchFramesAndExitCloses()
    {
        OpenGarage(0, 0);
        string shown = Run("tap CarWeapon", "wait 2", "show");
        Assert.Contains("CarWeapon (on)", shown);
        Assert.Contains("Btn_Jiguanqiang", shown);
        Assert.DoesNotContain("Scroll View_Carport", shown);
        shown = Run("tap CarScrawl", "wait 2", "show");
        Assert.Contains("Slid_Color_Cheshenyanse", shown);
        Assert.DoesNotContain("Btn_Jiguanqiang", shown);
        Assert.DoesNotContain("UI-Carport", Run("tap Btn_Exit", "wait 1", "show"));
    }

    [Fact]
    public void ChoosingAnOwnedCarEquipsItAndShowsItOnThePedestal()
    {
        OpenGarage(0, 0, TwoCars());
        // Tapping the second car entry equips it: the saved states swap from 1 and 0 to 0 and 1,
        // and the pedestal shows body 1002.
        string shown = Run("tap Item_Carport(Clone)#2", "wait 3", "show");
        Assert.Equal(0, (int)Car(0)["state"]);
        Assert.Equal(1, (int)Car(1)["state"]);
        Assert.Contains("3 [CarBody_1002]", shown);
    }

    [Fact]
    public void BuyingACarChargesItsCurrencyOrFindsTooLittle()
    {
        OpenGarage(20000, 100);
        // Car 1002 costs all 20000 money: after the purchase it is saved and equipped, and money
        // is 0.
        Run("tap Item_Carport(Clone)#2", "wait 2", "tap Btn_Goumai", "wait 3");
        Assert.Equal(1002, (int)Car(1)["job"]);
        Assert.Equal(1, (int)Car(1)["state"]);
        Assert.Equal(0, Purse("money"));
        // The third car costs more than the 100 gold held, so nothing is added and gold is
        // unchanged.
        Run("tap Item_Carport(Clone)#3", "wait 2", "tap Btn_Goumai", "wait 3");
        Assert.Equal(2, Saved("carDict")["carDict"].Count);
        Assert.Equal(100, Purse("gold"));
        // Only looking at the sixth car buys nothing, and the car list stays at two.
        Run("tap Item_Carport(Clone)#6", "wait 2");
        Assert.Equal(2, Saved("carDict")["carDict"].Count);
    }

    [Fact]
    public void PartsUpgradeByTheirCostUpToTheTopLevel()
    {
        OpenGarage(500, 100, TwoCars(4));
        // Raising the engine from level 4 to 5 costs 40 gold, taking 100 down to 60, and no money.
        Run("tap CarRefit", "wait 2", "tap Item_Carport(Clone)#1", "wait 1", "tap Btn_Strengthen", "wait 2");
        Assert.Equal(5, (int)Car(0)["engine"]["lv"]);
        Assert.Equal(60, Purse("gold"));
        Assert.Equal(500, Purse("money"));
        // At level 5 the part is at its top level: the title shows, but Btn_Strengthen is gone.
        string shown = Run("show");
        Assert.Contains("Lab_Title", shown);
        Assert.DoesNotContain("Btn_Strengthen", shown);
        // After the tire upgrade and a Btn_full tap, the tire is still at level 0 and money is
        // still 500, so nothing was charged.
        Run("tap Item_Carport(Clone)#5", "wait 1", "tap Btn_Strengthen", "wait 2", "tap Btn_full", "wait 2");
        Assert.Equal(0, (int)Car(0)["tire"]["lv"]);
        Assert.Equal(500, Purse("money"));
    }

    [Fact]
    public void PaintSavesTheHueAndTintsTheMenuCar()
    {
        OpenGarage(0, 0, TwoCars());
        // The slider covers the full hue circle: 0.5 saves 180 degrees, and 0.25 below saves 90.
        Run("tap CarScrawl", "wait 2", "slide Slid_Color_Cheshenyanse 0.5", "wait 1");
        Assert.Equal(180.0, (double)Car(0)["color"], 3);
        // The same hue reaches the menu car's body sprite through its material's _Hue value.
        UI2DSprite body = GameObject.Find("UI_Root").transform.Find("Panel_Main/UI-Main(Clone)/OtherUI/Scroll View/UIWrap Content/FarLayer/2/1/Item_Car/3").GetComponent<UI2DSprite>();
        Assert.Equal(180f, body.material.GetFloat("_Hue"), 3);
        // Another car chosen after the paint screen was made gets the next colour.
        Run("tap Carport", "wait 2", "tap Item_Carport(Clone)#2", "wait 3", "tap CarScrawl", "wait 2", "slide Slid_Color_Cheshenyanse 0.25", "wait 1");
        Assert.Equal(90.0, (double)Car(1)["color"], 3);
        Assert.Equal(180.0, (double)Car(0)["color"], 3);
    }

    [Fact]
    public void WeaponsAreBoughtEquippedAndUpgraded()
    {
        OpenGarage(9500, 10);
        // Buying weapon 30002 and strengthening it once spends all 9500 money; the weapon is saved
        // at level 1 and equipped on the first car.
        Run("tap CarWeapon", "wait 2", "tap Item_Carport(Clone)#2", "wait 1", "tap Btn_Goumai", "wait 2", "tap Btn_Strengthen", "wait 2");
        JsonData weapons = Saved("weaponDict")["weaponDict"];
        Assert.Equal(30002, (int)weapons[1]["job"]);
        Assert.Equal(1, (int)weapons[1]["lv"]);
        Assert.Equal(30002, (int)Car(0)["weapon"]["id"]);
        Assert.Equal(0, Purse("money"));
        // The fourth weapon costs more than the 10 gold held, so the list stays at two; choosing
        // the first weapon again equips 30001 at level 0.
        Run("tap Item_Carport(Clone)#4", "wait 1", "tap Btn_Goumai", "wait 2", "tap Item_Carport(Clone)#1", "wait 1");
        Assert.Equal(2, Saved("weaponDict")["weaponDict"].Count);
        Assert.Equal(10, Purse("gold"));
        Assert.Equal(30001, (int)Car(0)["weapon"]["id"]);
        Assert.Equal(0, (int)Car(0)["weapon"]["lv"]);
    }
}
