namespace QUAREVIA.Market.UI.Widget.CurveBase.Utility
{
	// CurveChartElement imports this namespace; it holds no type in this code.
}
