using UnityEngine;

/// <summary>
/// Game-wide settings set in the scene: the battle gunsight and the rules of each game mode.
/// </summary>
public class GameConfig : MonoBehaviour
{
    public GameObject GunsightPrefab;
    public Texture2D GunsightNormal;
    public Texture2D GunsightSelect;
    /// <summary>
    /// How far ahead of the player car the sight looks for ground and robots.
    /// </summary>
    public float GunsightOffset = 8f;
    /// <summary>
    /// The sight shows when a robot is within this x distance of it.
    /// </summary>
    public float GunsightEnableDistance = 10f;

    public GameModeConfig EndlessModeConfig = new GameModeConfig();
    public GameModeConfig ChallengeModeConfig = new GameModeConfig();
    public GameModeConfig DistanceModeConfig = new GameModeConfig();
}
