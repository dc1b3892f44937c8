/*
 * Base for trading cells that display a nullable numeric value taken from a subscribable output.
 * Subclasses supply Value, and this class exposes it as CellValue. It republishes the base
 * histogram and heatmap values as public properties. It decides from the column's histogram
 * settings whether text is drawn.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells.TradingCells
{
    /// <summary>
    /// TValue is constrained to struct so Value can be TValue?, which boxes to null in CellValue
    /// when there is no value.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "refactoring")]
    internal abstract class NumericTradingCell<TOutputData, TValue> : TradingCell<TOutputData>,
        INumericCell<TValue>, IVisualParametersCell
        where TOutputData : IComparable<TOutputData>, IEquatable<TOutputData> where TValue : struct
    {
        #region --  Construction  ---

        #region -- Public --

        protected NumericTradingCell(ISubscribableValueOutput<TOutputData> valueOutput,
            IPortfolioMonitorColumn column, IPortfolioMonitorRow row, ICellComparisonManager cellComparisonManager)
            : base(valueOutput, column, row, cellComparisonManager)
        {
        }

        #endregion -- Public --

        #endregion --  Construction  ---

        #region -- Properties Definition --

        #region -- Public --

        /// <summary>
        /// Reads and writes the base class's value unchanged.
        /// </summary>
        public double? HistogramValue
        {
            get
            {
                return base.HistogramValue;
            }

            set
            {
                base.HistogramValue = value;
            }
        }

        public double? HeatmapValue
        {
            get
            {
                return base.HeatmapValue;
            }

            set
            {
                base.HeatmapValue = value;
            }
        }

        // Interface implementation
        public abstract TValue? Value { get; }

        // Interface implementation
        public override bool ToDrawText
        {
            get
            {
                // Text is drawn when the column has no context; otherwise HistogramGroup decides
                // from the column's histogram parameters.
                return Column.Context == null || QUAREVIA.Market.Service.VisualParametersContract.Histogram.HistogramGroup.IsHistogramAllowDrawText(
    Column.Context.Parameters.Histogram);
            }
        }

        // Interface implementation
        public override object CellValue { get { return Value; } }

        #endregion -- Public --

        #endregion -- Properties Definition --
    }
}
