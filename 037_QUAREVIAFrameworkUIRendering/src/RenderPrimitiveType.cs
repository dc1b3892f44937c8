/*
 * Kinds of primitives that a frame reports through NotifyPrimitiveDraw, with a count.
 */
namespace QUAREVIA.Framework.UI.Rendering
{
    public enum RenderPrimitiveType
    {
        Line,
        Rectangle,
        FilledRectangle,
        Polygon,
        FilledPolygon,
        Circle, 
        FilledCircle,
        Text
    }
}
