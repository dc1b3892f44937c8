/*
 * COM-visible curve roles; Undefined comes first, so it is zero and the default.
 */
namespace QUAREVIA.Market.UI.Widget.CurveBase.Com
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum CurveKind
    {
        Undefined, // Default value
        Current,
        Cursor,
        Quick
    }
}
