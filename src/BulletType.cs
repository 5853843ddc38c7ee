namespace DefineEnum
{
    /// <summary>
    /// Normal bullets fly as launched; Follow bullets home in on their target.
    /// </summary>
    public enum BulletType
    {
        Normal,
        Follow,
    }
}
