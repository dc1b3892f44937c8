/*
 * Callback types that pass a modified bar-build or chart specification along with caller context.
 * The chart form also reports whether global recalculation mode is used.
 */
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.UI.StudyEngineUtility.Dialogs
{
	public delegate void ModifyBarBuildSpecificationDelegate<T>(IBarBuildSpecification barBuildSpecification, T modificationContext);
	public delegate void ModifyChartDelegate<T>(IChartSpecification chartSpecification, T modificationContext, bool isGlobalRecalculationModeUsed);
}
