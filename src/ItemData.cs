/// <summary>
/// Plain data record for one item: id, display name, type code, image string.
/// </summary>
public class ItemData
{
    public int ItemId;
    public string name;
    public int type;
    public string img;
}
