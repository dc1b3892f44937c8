using System.Drawing;

using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Market.Service.VisualParametersContract;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource
{
    /// <summary>
    /// Indicator column of the grid: a column that is also a visual parameters context, so coloring
    /// rules can target indicator values.
    /// </summary>
    public interface IPortfolioMonitorIndicatorColumn:
        IPortfolioMonitorColumn,
        IVisualParametersContextProvider
    {
        /// <summary>
        /// Identifies the chart the indicator is taken from; together with IndicatorKey it locates
        /// the output within that chart.
        /// </summary>
        ChartId ChartId { get; }

        StudyPositionInTree StudyPositionInTree { get; }

        /// <summary>
        /// Key of the study output shown in this column; the grid's GetOutputsOrder returns these
        /// keys in their order on the chart.
        /// </summary>
        StudyIndicatorKey IndicatorKey { get; }

        string ChartShortTitle { get; }

        string StudyShortTitle { get; }

        string CurveTitle { get; }

        string IndicatorName { get; }

        string IndicatorTitle { get; }

        Color IndicatorColor { get; }

        bool HasColors { get; }

        bool IsVisibleInDataSource { get; }

        /// <summary>
        /// Whether conditions can be managed for this indicator column; CanChartManageConditions is
        /// reported separately for the owning chart.
        /// </summary>
        bool CanManageConditions { get; }
        
        bool CanChartManageConditions { get; }

        bool IsStudyCompatibleWithUnderlying { get; }

        bool CanBeUnderlyingForStudy { get; }
                
    
        /// <summary>
        /// Returns true if the column must be visible in a template and if this template is saved when the
        /// "Save and exit" or "Save" button is clicked.
        /// </summary>
        bool IsVisibleInTemplate { get; }


        /// <summary>
        /// Titles of the conditions attached to this column.
        /// </summary>
        string[] ConditionTitles { get; }
        bool IsCustomStudy { get; }
        string CustomIndicatorName { get; }

        /// <summary>
        /// Builds the caption for the column header; shortCaption selects the compact form.
        /// </summary>
        string GetIndicatorCaption(bool shortCaption);
        
        string GetIndicatorSpecificationCaption(bool shortCaption);
    }
}
