/*
 * Declares the metadata for editing a simple condition: group metadata, context help, captions
 * paired with condition operators, and an operator prefix string.
 */
using QUAREVIA.Market.Domain.Data.ConditionalFormatting;
using QUAREVIA.Framework.Domain.DataContract.Collections;

namespace QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring
{
   public  interface ISimpleConditionMetadata
       : IVisualParametersGroupMetadata<SimpleCondition, SimpleConditionParameters>, IContextHelpProvider
    {
        IReadOnlyDualMap<string, ConditionOperator> ConditionOperatorCaptions { get; }

        string ConditionOperatorPrefix { get; }
    }
}
