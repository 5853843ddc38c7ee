/// <summary>
/// Unlock types of the Car table's buytype column that show only text: 8 unlocks by the best
/// endless score, 9 by the challenge level reached.
/// </summary>
public enum BUYTYPE
{
    ZUIGAODEFEN = 8,    //最高得分
    ZHANYIYEMIAN = 9,   //战役页面
}
