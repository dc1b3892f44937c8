/*
 * Adds numeric behaviour to a label cell: a typed nullable value, histogram and heatmap access,
 * and tooltip condition data. The label base still detects changes and produces the text.
 * Subclasses turn the output data into Value, and that Value feeds CellValue, the visuals and the
 * tooltip conditions.
 */
using System;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.Histogram;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ToolTip;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells
{
    internal abstract class NumericLabelCell<TOutputData, TValue> : LabelCell<TOutputData>, INumericCell<TValue>, IVisualParametersCell
        where TOutputData : IComparable<TOutputData>, IEquatable<TOutputData>
        where TValue : struct
    {
        /// <summary>
        /// Hides the base Value with a nullable struct value; subclasses decide how output data
        /// becomes a number.
        /// </summary>
        public new abstract TValue? Value { get; }

        protected NumericLabelCell(ISubscribableValueOutput<TOutputData> labelOutput, IPortfolioMonitorColumn column, IPortfolioMonitorRow row, ICellComparisonManager cellComparisonManager)
            : base(labelOutput, column, row, cellComparisonManager)
        {
        }

        /// <summary>
        /// Public nullable-double access to the base histogram value, the same pattern NumericCell
        /// uses.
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
        /// Same rule as NumericCell: draw the text when the column has no context, otherwise ask
        /// the histogram parameters.
        /// </summary>
        public override bool ToDrawText
        {
            get
            {
                return null == Column.Context
                    || HistogramGroup.IsHistogramAllowDrawText(Column.Context.Parameters.Histogram);
            }
        }

        /// <summary>
        /// Boxes the typed Value, so a cell without a value yields null here.
        /// </summary>
        public override object CellValue
        {
            get { return Value; }
        }

        public override ToolTipData GetToolTipData()
        {
            // Keeps the label tooltip's titles and body, and adds only the condition data computed
            // from the column context and the numeric value.
            ToolTipData toolTipData = base.GetToolTipData();
            var conditionsData = NumericCellUtils.CreateSimpleConditionsData(
                Column.Context, Value);

            return new ToolTipData(toolTipData.FirstTitle, toolTipData.SecondTitle, toolTipData.ContentData, conditionsData);
        }
    }
}
