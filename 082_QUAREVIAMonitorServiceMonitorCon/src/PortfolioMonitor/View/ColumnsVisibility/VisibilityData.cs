using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorControllerContract;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ColumnsVisibility
{
    /// <summary>
    /// Store for visibility data for Monitor's expanded content.
    /// </summary>
    [DebuggerStepThrough]
    public sealed class VisibilityData
    {
        /// <summary>
        /// The caption for showing in Constituents UI.
        /// </summary>
        public readonly string Caption;

        public readonly ChartId ChartId;
        public readonly StudyIndicatorKey IndicatorKey;
        /// <summary>
        /// Kept so IsChanged can compare against the value given at construction.
        /// </summary>
        private readonly bool _isVisibleInitially;
        public bool Visible;

        /// <summary>
        /// Initializes a new instance of the VisibilityData class.
        /// </summary>
        /// <param name="chartId">The chart id.</param>
        /// <param name="indicatorKey">Indicator key.</param>
        /// <param name="caption">The caption for showing in Constituents UI.</param>
        /// <remarks>
        /// Either chart id or indicator key shall be provided. Provide null in the another argument.
        /// </remarks>
        public VisibilityData(ChartId chartId, StudyIndicatorKey indicatorKey, string caption, bool visible)
        {
            // At least one identifier is required. Supplying both is not rejected here.
            QUAREVIAUtils.Verify(chartId != null || indicatorKey != null, "One of the identifiers should not be null.");
            ChartId = chartId;
            IndicatorKey = indicatorKey;
            Caption = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(caption, "caption");
            Visible = visible;
            _isVisibleInitially = visible;
        }

        /// <summary>
        /// True only while Visible differs from the starting value. Toggling it twice makes this
        /// false again.
        /// </summary>
        public bool IsChanged
        {
            get
            {
                return _isVisibleInitially != Visible;
            }
        }

        /// <summary>
        /// Returns the caption, which the constructor ensures is non-empty.
        /// </summary>
        public override string ToString()
        {
            return Caption;
        }
    }
}
