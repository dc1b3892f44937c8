/*
 * Shape kinds selected by a BorderPrimitive's BorderType field, numbered from 0.
 */
namespace QUAREVIA.Operators.Primitives
{
    public enum BorderPrimitiveType
    {
        Rectangle   = 0,
        Ellipse     = 1,
        Fixed       = 2,
        Dynamic     = 3
    }
}
