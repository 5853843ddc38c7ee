using Xunit;
using UnityEngine;
public class ScratchH5
{
    [Fact]
    public void Dialogs()
    {
        string dir = BootTests.SaveFolder(("guidance", -1), ("DailyIsReward", 1), ("dayOfMonth", System.DateTime.Now.Day), ("month", System.DateTime.Now.Month), ("isGuideYueKa", 1));
        ConsolePlayer.Boot();
        BootTests.Run("wait 6", "tap Enter", "wait 6");
        CInstance<DataManager>.GetInstance().ShowPayDialog = true;
        string s = BootTests.Run("tap Darly", "wait 1", "tap pic_gift1/pic_one/dollar/pic_rmb/pic_buy", "wait 1", "show");
        System.Console.Error.WriteLine("D3 " + s.Substring(s.IndexOf("Panel_Dialog")));
        s = BootTests.Run("tap Btn_Confirm", "wait 1", "show");
        System.Console.Error.WriteLine("D3b " + s.Substring(s.IndexOf("Panel_Dialog")));
        s = BootTests.Run("tap Btn_Close", "wait 1", "show");
        System.Console.Error.WriteLine("D3c " + s.Substring(s.IndexOf("Panel_Dialog")));
        BootTests.Run("tap btn_close", "wait 1", "tap gift", "wait 1");
        GameObject.Find("UI-Shop(Clone)").GetComponent<ShopUI>().BuyShopItemByID(100002);
        s = BootTests.Run("wait 1", "show");
        System.Console.Error.WriteLine("D2 " + s.Substring(s.IndexOf("Panel_Dialog")));
    }
}
