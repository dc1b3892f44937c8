/*
 * COM-visible curve scale types, exposed as ICurveControlAx.ScaleType; Undefined is zero and the
 * default.
 */
namespace QUAREVIA.Market.UI.Widget.CurveBase.Manager
{
    /// <summary>
    /// CurveType - CurveBase~Manager
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum CurveType
    {
        Undefined,
        Forward,
        Yield,
        NC,
        NCPercent
    }
}
