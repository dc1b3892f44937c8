/*
 * Scale-sharing modes; AddShareScaleParameter offers Auto, On and Off as choices.
 */
namespace QUAREVIA.Operators
{
    public enum ShareScale
    {
        Auto    = 0,
        On      = 1,
        Off     = 2,
        Separate = 3
    }
}
