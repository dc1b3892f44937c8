/*
 * Base for cells that show a nullable double and take part in histogram, heatmap and
 * conditional-colouring visuals. Subclasses supply Value. The visual-parameters interface reads
 * that value and pushes colours back through CellBase.
 */
using System.Drawing;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.Histogram;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells
{
    internal abstract class NumericCell : CellBase, INumericCell<double>, IVisualParametersCell
    {
        public abstract double? Value { get; }

        protected NumericCell(IPortfolioMonitorColumn column, IPortfolioMonitorRow row, IndicatorData indicatorData, ICellComparisonManager cellComparisonManager)
            : base(column, row, indicatorData, cellComparisonManager)
        {
        }

        /// <summary>
        /// Re-exposes the base histogram value as a public nullable double through the `new`
        /// modifier.
        /// </summary>
        public new double? HistogramValue
        {
            get { return base.HistogramValue; }
            set { base.HistogramValue = value; }
        }

        public new double? HeatmapValue
        {
            get { return base.HeatmapValue; }
            set { base.HeatmapValue = value; }
        }

        /// <summary>
        /// Boxes Value for matching, so a missing value is matched as null.
        /// </summary>
        object IVisualParametersCell.MatchableValue
        {
            get { return Value; }
        }

        /// <summary>
        /// Forwards to the CellBase implementation unchanged.
        /// </summary>
        void IVisualParametersCell.SetVisualizationColors(Color foreColor, Color backColor)
        {
            SetVisualizationColors(foreColor, backColor);
        }

        public bool ToDrawText
        {
            get
            {
                // With no column context, text is always drawn. Otherwise the histogram parameters
                // decide whether text is drawn over the bar.
                return null == Column.Context
                    || HistogramGroup.IsHistogramAllowDrawText(Column.Context.Parameters.Histogram);
            }
        }
    }
}
