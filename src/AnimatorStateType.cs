namespace DefineEnum
{
    /// <summary>
    /// Values written to the Animator integer "ActionID"; 0 is idle, which StateToIdle restores.
    /// </summary>
    public enum AnimatorStateType
    {
        Idle = 0,
        Attack01 = 1,
        Attack02 = 2,
        Attack03 = 3,
        Dead = 4,
    }
}
