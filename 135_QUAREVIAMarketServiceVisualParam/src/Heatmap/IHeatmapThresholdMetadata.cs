/*
 * Declares heatmap threshold metadata: the shared group contract, context help, and captions
 * paired with heatmap comparison operators.
 */
using QUAREVIA.Framework.Domain.DataContract.Collections;

namespace QUAREVIA.Market.Service.VisualParametersContract.Heatmap
{
   public interface IHeatmapThresholdMetadata
        : IVisualParametersGroupMetadata<HeatmapThreshold, HeatmapThresholdParameters>, IContextHelpProvider
    {
        IReadOnlyDualMap<string, HeatmapOperator> HeatmapOperatorCaptions { get; }
    }
}
