/*
 * Panning modes: none, slider, whole viewport, or one viewport border.
 */
namespace QUAREVIA.Market.UI.Widget.CurveBase.Slider
{
    internal enum PanningType
    {
        None,
        Slider,
        Viewport,

        ViewportLeftBorder,

        ViewportRightBorder
    }
}
