/// <summary>
/// Plain data record for one map or level: display texts, image paths, state, unlock and type
/// codes, score and distance figures, boss data.
/// </summary>
public class MapData
{
    public string name;
    public int state;
    public int id;
    public int type;
    public int unlock;
    public string winCondition;
    public string bossName;
    public string hint;
    public string backImg;
    public string roadImg;
    public string weatherImg;
    public string backgroundroll;
    public string smallImg;
    public int score;
    public int distance;
    public float bossDistance;
    public string bossPrefabPath;
    public int addScore;
    public int AddDollar;
}
