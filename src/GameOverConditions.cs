/// <summary>
/// Which rules end a battle in a game mode.
/// </summary>
[System.Serializable]
public class GameOverConditions
{
    /// <summary>
    /// An empty nitrogen tank kills the player car.
    /// </summary>
    public bool LimitEnergy;
    /// <summary>
    /// The battle has a time limit (set per map by UIBattleFieldMain).
    /// </summary>
    public bool LimitTime;
    /// <summary>
    /// Being stuck upside down kills the player car at once.
    /// </summary>
    public bool OverTurned;
}
