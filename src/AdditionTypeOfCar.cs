namespace DefineEnum
{
    /// <summary>
    /// Buff kinds a car can carry (see BuffControl).
    /// </summary>
    public enum AdditionTypeOfCar
    {
        Invincible,
    }
}
