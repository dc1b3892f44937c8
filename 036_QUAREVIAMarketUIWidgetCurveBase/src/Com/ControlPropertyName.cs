/*
 * COM-visible names for the control's colour properties, numbered 0 to 9. These numbers are what
 * COM callers pass, so renumbering breaks them.
 */
namespace QUAREVIA.Market.UI.Widget.CurveBase.Com
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum ControlPropertyName
    {
        BackgroundColor = 0,
        HorizontalScaleTextColor = 1,
        VerticalScaleTextColor = 2,
        CursorColor = 3,
        GridColor = 4,
        CurrentCurveColor = 5,
        MouseTextColor = 6,
        MouseBackgroundColor = 7,
        ParkedCursorColor = 8,
        SelectionColor = 9
    }
}
