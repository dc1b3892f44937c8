/*
 * Represents a portfolio monitor column bound to one label. The label id gives the column its name
 * and its visual-parameters context key. The label specification sets the column's data type and
 * decides which visual parameter groups it offers: conditional coloring, histogram and heatmap.
 * Assigning LabelSpecification rebuilds the column specification, recomputes the data type and
 * then adjusts those groups, so they follow the label's current output type. The support flags are
 * read straight from the current specification.
 */
using QUAREVIA.Market.Service.LabelComponents;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting;
using QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring;
using QUAREVIA.Market.Service.VisualParametersContract.Heatmap;
using QUAREVIA.Market.Service.VisualParametersContract.Histogram;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using System.Diagnostics;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource
{
    internal sealed class PortfolioMonitorLabelColumn :
        PortfolioMonitorColumnBase,
        IPortfolioMonitorLabelColumn
    {
        private LabelSpecification _labelSpecification;
        private readonly LabelId _labelId;

        /// <summary>
        /// The base constructor receives GetDataType of the raw specification, which yields Unknown
        /// for null, so the base call does not fail on it. The null check on the specification
        /// happens later, at the property assignment.
        /// </summary>
        public PortfolioMonitorLabelColumn(
            LabelId labelId,
            LabelSpecification labelSpecification)
            : base(labelId.ToString(), ColumnType.Label, GetDataType(labelSpecification))
        {
            _labelId = QUAREVIA.Framework.Core.Utility.QUAREVIAUtils.EnsureArgumentNotNull(labelId, "labelId");
            // The context starts with basic formatting only, built with all of its parameters. The
            // other groups are added or removed by updateContext when the specification is
            // assigned below.
            var visualParameters = new VisualParameters
                {
                    BasicFormatting = new BasicFormattingGroup(BasicFormattingGroupParameters.All)
                };
            this.Context = new VisualParametersContext(
                visualParameters, _labelId.ToString(), null);
            // Assigning through the property rather than the field runs the setter, which also
            // sets the column specification, the data type and the context groups.
            LabelSpecification = 
                QUAREVIA.Framework.Core.Utility.QUAREVIAUtils.EnsureArgumentNotNull(labelSpecification, "labelSpecification");
        }

        #region IPortfolioMonitorLabelColumn implementation 

        public LabelId LabelId
        {
            [DebuggerStepThrough]
            get { return _labelId; }
        }

        public LabelSpecification LabelSpecification
        {
            get { return _labelSpecification; }
            // DataType is recomputed before updateContext runs, because updateContext reads
            // DataType to build or retag the conditional coloring group.
            set
            {
                _labelSpecification = 
                    QUAREVIA.Framework.Core.Utility.QUAREVIAUtils.EnsureArgumentNotNull(value, "value");
                ColumnSpecification = new Domain.Data.EntitySpecification(
                    _labelSpecification.Name,
                    _labelSpecification.ShortName,
                    _labelSpecification.FullName,
                    _labelSpecification.Description);
                DataType = GetDataType(_labelSpecification);
                updateContext();
            }
        }

        public bool IsPriceAlertSupported
        {
            [DebuggerStepThrough]
            get { return LabelSpecification.IsPriceAlertSupported; }
        }

        public bool IsFastMarketSupported
        {
            [DebuggerStepThrough]
            get { return LabelSpecification.IsFastMarketIndicationNeeded; }
        }

        public bool IsNewHighSupported
        {
            [DebuggerStepThrough]
            get { return LabelSpecification.IsNewHighIndicationNeeded; }
        }

        public bool IsNewLowSupported
        {
            [DebuggerStepThrough]
            get { return LabelSpecification.IsNewLowIndicationNeeded; }
        }

        #endregion

        /// <summary>
        /// Traces by output type. For Numeric, conditional coloring exists with data type Numeric,
        /// and histogram and heatmap groups are created if missing. For Histogram, conditional
        /// coloring is kept with data type QuantityDistribution, while the histogram and heatmap
        /// groups are set to null. For HalfstepHeatmap, all three groups are kept or created. For
        /// String, all three are set to null.
        /// </summary>
        private void updateContext()
        {
            var visualParameters = Context.Parameters;
            var toShowConditionalColoring = _labelSpecification.Type == LabelOutputType.Boolean ||
                                            _labelSpecification.Type == LabelOutputType.Numeric ||
                                            _labelSpecification.Type == LabelOutputType.Decimal ||
                                            _labelSpecification.Type == LabelOutputType.AggregationOnBoolean ||
                                            _labelSpecification.Type == LabelOutputType.AggregationOnInt;
            var toShowHistogram = _labelSpecification.Type == LabelOutputType.Histogram;
            var toShowHeatmap = _labelSpecification.Type == LabelOutputType.HalfstepHeatmap;
            if (toShowConditionalColoring || toShowHistogram || toShowHeatmap)
            {
                if (visualParameters.ConditionalColoring == null)
                {
                    // A new group takes the current DataType, even when that is Unknown, as it is
                    // for HalfstepHeatmap.
                    visualParameters.ConditionalColoring = new ConditionalColoringGroup(DataType);
                }
                else if (visualParameters.ConditionalColoring.DataType != DataType && 
                    DataType != DataType.Unknown)
                {
                    // An existing group is retagged only to a known type, so switching to a type
                    // that maps to Unknown keeps its previous data type.
                    visualParameters.ConditionalColoring.DataType = DataType;
                }
            }
            else
            {
                visualParameters.ConditionalColoring = null;
            }
            if (toShowConditionalColoring || toShowHeatmap)
            {
                if (visualParameters.Histogram == null)
                {
                    visualParameters.Histogram = new HistogramGroup();
                }
                if (visualParameters.Heatmap == null)
                {
                    visualParameters.Heatmap = new HeatmapGroup();
                }
            }
            else
            {
                visualParameters.Histogram = null;
                visualParameters.Heatmap = null;
            }
            // The base context update runs only after the groups have been added or removed.
            UpdateContext();
        }

        /// <summary>
        /// Maps a label output type to a visual-parameters data type. A null specification gives
        /// Unknown. Any type not listed is reported through Verify and then also gives Unknown.
        /// </summary>
        private static QUAREVIA.Market.Service.VisualParametersContract.DataType GetDataType(LabelSpecification labelSpecification)
        {
            if (labelSpecification == null)
            {
                return QUAREVIA.Market.Service.VisualParametersContract.DataType.Unknown;
            }
            switch (labelSpecification.Type)
            {
                // Heatmap labels have no single data type, so they are treated like undefined
                // ones.
                case LabelOutputType.HalfstepHeatmap:
                // A label whose type is not known yet (its label list has not arrived) has none.
                case LabelOutputType.Undefined:
                    return QUAREVIA.Market.Service.VisualParametersContract.DataType.Unknown;
                case LabelOutputType.Enum:
                    return QUAREVIA.Market.Service.VisualParametersContract.DataType.Enum;
                case LabelOutputType.Boolean:
                case LabelOutputType.Numeric:
                case LabelOutputType.AggregationOnBoolean:
                case LabelOutputType.AggregationOnInt:
                case LabelOutputType.Integer:
                case LabelOutputType.Decimal:
                case LabelOutputType.Int64:
                    return QUAREVIA.Market.Service.VisualParametersContract.DataType.Numeric;
                case LabelOutputType.DateAndTime:
                case LabelOutputType.String:
                case LabelOutputType.TimeSpan:
                    return QUAREVIA.Market.Service.VisualParametersContract.DataType.Text;
                case LabelOutputType.Histogram:
                    return QUAREVIA.Market.Service.VisualParametersContract.DataType.QuantityDistribution;
                default:
                    QUAREVIA.Framework.Core.Utility.QUAREVIAUtils.Verify(
                        false,
                        "Not supported label output type {0} is provided.",
                        labelSpecification.Type);
                    return QUAREVIA.Market.Service.VisualParametersContract.DataType.Unknown;
            }
        }
    }
}
