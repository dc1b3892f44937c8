/*
 * COM-visible chart kind; Line is zero, so it is the default.
 */
namespace QUAREVIA.Market.UI.Widget.CurveBase.Com
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum ChartType
    {
		Line = 0, // default value
		Candlestick = 1,
 	}
}
