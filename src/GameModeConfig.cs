/// <summary>
/// Settings of one game mode.
/// </summary>
[System.Serializable]
public class GameModeConfig
{
    public GameOverConditions gameOverConditions = new GameOverConditions();
}
