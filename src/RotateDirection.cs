namespace DefineEnum
{
    /// <summary>
    /// Roll input of the player car.
    /// </summary>
    public enum RotateDirection
    {
        Stop,
        Front,
        Back,
    }
}
