/*
 * Declares simple filter metadata: shared group contract, context help, and captions paired with
 * the same ConditionOperator values simple conditions use.
 */
using QUAREVIA.Framework.Domain.DataContract.Collections;
using QUAREVIA.Market.Domain.Data.ConditionalFormatting;

namespace QUAREVIA.Market.Service.VisualParametersContract.Filtering
{

    public interface ISimpleFilterMetadata
        : IVisualParametersGroupMetadata<SimpleFilter, SimpleFilterParameters>, IContextHelpProvider
    {
        IReadOnlyDualMap<string, ConditionOperator> ConditionOperatorCaptions { get; }
    }
}
