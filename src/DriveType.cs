/*
 * Which wheels are driven: the front ones, the rear ones, or all four.
 */
namespace DefineEnum
{
    public enum DriveType
    {
        FrontWheel,
        RearWheel,
        FourWheel,
    }
}
