/*
 * Contract for the analytics side of a monitor. It reports whether studies exist and whether
 * analytics is enabled, and hands out study, template and chart-specification data per chart and
 * symbol. It also launches chart or double-click views and removes conditions, studies or whole
 * charts.
 */
using System.Collections.Generic;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Service.MonitorController
{
    internal interface IAnalyticsController
    {
        IcDialogLauncher IcDialogLauncher { get; }
        bool ContainsStudies { get; }
        bool IsAnalyticsEnabled { get; }
 
        /// <summary>
        /// Kept separate from GetStudyManager; this is the manager to use when launching Ic views
        /// for a chart and symbol.
        /// </summary>
        IStudyManager GetStudyManagerForIcViewsLaunching(ChartId chartId, SymbolId symbolId);
        /// <summary>
        /// The zallaBexDocumentId is passed as a long together with the chart, the study position
        /// and the symbol.
        /// </summary>
        void ActivateOrLaunchNewDoubleClickView(long zallaBexDocumentId, ChartId chartId, StudyPositionInTree studyPositionInTree, SymbolId symbolId);
        void LaunchChartView(ChartId chartId, StudyPositionInTree studyPositionInTree, SymbolId symbolId);
        /// <summary>
        /// Overload without a StudyPositionInTree, which launches a chart view from only the chart
        /// and the symbol.
        /// </summary>
        void LaunchChartView(ChartId chartId, SymbolId symbolId);
        void RemoveCondition(StudyIndicatorKey conditionKey);
        void RemoveStudy(StudyPositionInTree studyPositionInTree);
        void RemoveChart(ChartId chartId);
        IStudyManager GetTemplateManager(ChartId chartId);
        IList<ChartId> GetChartIds();
        IStudyManager GetStudyManager(ChartId chartId, SymbolId symbolId);
        IChartSpecification GetChartSpecification(ChartId chartId);
    }
}
