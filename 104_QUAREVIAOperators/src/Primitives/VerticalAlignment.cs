/*
 * Vertical text alignment, numbered from 1; TextPrimitive defaults to Center.
 */
namespace QUAREVIA.Operators.Primitives
{
    public enum VerticalAlignment
    {
        Top     = 1,
        Bottom  = 2,
        Center  = 3
    }
}
