/// <summary>
/// 游戏模式. ENDLESS_MODE is mode 0: the adventure maps with looping bosses.
/// </summary>
public enum GameMode
{
    ENDLESS_MODE = 0,
    CHALLENGE_MODE = 1,
    DISTANCE_MODE = 2,
}
