/// <summary>
/// Holds a motor maximum value that Init resets to zero.
/// </summary>
public class AdditionStruct
{
    public float MotorMax;

    public AdditionStruct()
    {

    }

    public void Init()
    {
        MotorMax = 0;
    }
}
