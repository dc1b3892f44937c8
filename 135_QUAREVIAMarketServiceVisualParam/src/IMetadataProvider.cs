/*
 * Gathers the metadata objects for each kind of group, condition, threshold and filter. One
 * provider therefore supplies captions, tooltips and group defaults for all of them. It also
 * inherits a help identifier and supplies one tooltip text for conflicting colors.
 */
using QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting;
using QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring;
using QUAREVIA.Market.Service.VisualParametersContract.Filtering;
using QUAREVIA.Market.Service.VisualParametersContract.Heatmap;
using QUAREVIA.Market.Service.VisualParametersContract.Histogram;
using QUAREVIA.Market.Service.VisualParametersContract.MarketDepthColoring;

namespace QUAREVIA.Market.Service.VisualParametersContract
{
  public interface IMetadataProvider : IContextHelpProvider
  {
    IBasicFormattingGroupMetadata BasicFormattingMetadata { get; }
    /// <summary>
    /// Conditional coloring and heatmap use the generic group metadata interface directly, while
    /// the other groups have their own metadata interfaces.
    /// </summary>
    IVisualParametersGroupMetadata<ConditionalColoringGroup, ConditionalColoringGroupParameters> ConditionalColoringMetadata { get; }
    ISimpleConditionMetadata SimpleConditionMetadata { get; }
    IHistogramGroupMetadata HistogramMetadata { get; }
    IVisualParametersGroupMetadata<HeatmapGroup, HeatmapGroupParameters> HeatmapMetadata { get; }
    IHeatmapThresholdMetadata HeatmapThresholdMetadata { get; }
    string ConflictedColorTooltip { get; }
    IMarketDepthColoringGroupMetadata MarketDepthColoringGroupMetadata { get; }
    IFilteringGroupMetadata FilteringMetadata { get; }
    ISimpleFilterMetadata SimpleFilterMetadata { get; }
  }
}
