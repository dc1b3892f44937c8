/*
 * Declares market depth coloring metadata: the shared group contract, context help, and captions
 * paired with gradient direction values.
 */
using QUAREVIA.Framework.Domain.DataContract.Collections;

namespace QUAREVIA.Market.Service.VisualParametersContract.MarketDepthColoring
{
   public  interface IMarketDepthColoringGroupMetadata
        : IVisualParametersGroupMetadata<MarketDepthColoringGroup, MarketDepthColoringParameters>,
          IContextHelpProvider
    {
        IReadOnlyDualMap<string, MarketDepthColoringGradientDirection> GradientDirections { get; }
    }
}
