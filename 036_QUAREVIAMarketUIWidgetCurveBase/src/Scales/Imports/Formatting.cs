namespace QUAREVIA.Framework.UI.Charting.Formatting
{
	// VerticalScaleCurveChartElement imports this namespace; no type of this code is in it, and a
	// namespace without types of another assembly is unknown to the compiler, so it is declared here.
}
