/// <summary>
/// Why a car died or a battle ended.
/// </summary>
public enum DeathReason
{
    NOON,
    HP,
    ENERGY,
    OVER_TURNED,
    TIME,
    WIN,
    EXIT,
    KILL,
}
