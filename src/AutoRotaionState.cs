/// <summary>
/// Axis of an AutoRoation flip: FrontAndBack turns on x, LeftAndRight on z.
/// </summary>
public enum AutoRotaionState
{
    FrontAndBack,
    LeftAndRight,
}
