/*
 * Declares filtering group metadata: the shared group contract, context help, and captions paired
 * with group operators.
 */
using QUAREVIA.Framework.Domain.DataContract.Collections;

namespace QUAREVIA.Market.Service.VisualParametersContract.Filtering
{
    public interface IFilteringGroupMetadata
        : IVisualParametersGroupMetadata<FilteringGroup, FilteringGroupParameters>, IContextHelpProvider
    {
        IReadOnlyDualMap<string, FilteringGroupOperator> GroupOperatorCaptions { get; }
    }
}
