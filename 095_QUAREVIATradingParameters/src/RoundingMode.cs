/*
 * Three rounding modes, named Down, Up and Math.
 */
namespace QUAREVIA.Trading.Parameters
{
    public enum RoundingMode
    {
        Down,
        Up,
        Math
    }
}
