/*
 * Horizontal text alignment, numbered from 1; TextPrimitive defaults to Center.
 */
namespace QUAREVIA.Operators.Primitives
{
    public enum HorizontalAlignment
    {
        Left    = 1,
        Right   = 2,
        Center  = 3
    }
}
