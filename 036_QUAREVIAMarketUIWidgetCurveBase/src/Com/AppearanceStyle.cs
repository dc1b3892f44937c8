/*
 * COM-visible appearance styles with explicit values for COM callers.
 */
namespace QUAREVIA.Market.UI.Widget.CurveBase.Com
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum AppearanceStyle
    {
        Normal = 0,
        Gradient = 1,
        DoubleGradient = 2
    }
}
