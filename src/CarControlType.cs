namespace DefineEnum
{
    /// <summary>
    /// Who drives a car: the human player, an AI robot, or a boss.
    /// </summary>
    public enum CarControlType
    {
        Player,
        Participant,
        Boss,
    }
}
