/*
 * Plain data record for one shop entry: names, cost id and count, and a list of contained items.
 */
using System.Collections.Generic;
public class ShopData
{
    public string name;
    public int shopType;
    public int shopID;
    public string englishName;
    public int costID;
    public int costCount;
    public int recommend;
    public List<MoutigUpCostValue> ShopItem;
    public string img;
    /// <summary>
    /// Several pay-code strings sit side by side; nothing here chooses between them.
    /// </summary>
    public string payCode;
    public string ltPayCode;
    public string dxPayCode;
    public string mgPayCode;
    public string ydPayCode;
    public string showmsg;
}
