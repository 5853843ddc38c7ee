/*
 * Player states; StandBy is 0, the default of an unset field.
 */
namespace DefineEnum
{
    public enum PlayerState
    {
        StandBy,
        Move,
        Roll,
        Fall,
        Die,
    }
}
