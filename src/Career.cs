/// <summary>
/// Career statistics of one car, read from its save record and shown on the achievement screen.
/// </summary>
public class Career
{
    public int AllMileage;
    public int ArenaMileage;
    public int PropMileage;
    public int SingleArenaHighScore;
    public int SinglePropHighScore;

    public int PassStar;
    public int GetDollars;
    public int ChangeDressCount;
    public int ChangeColorCount;
    public int GetChampionCount;

    public int ArenaHighIntegral;
    public int MaxSeasonRank;
    public int ArenaCount;
    public int ArenaChampionCount;

    public int PropCount;
    public int UsePropCount;
    public int PropChampionCount;

    public int DamageCount;
}
