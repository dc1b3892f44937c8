/*
 * Flags naming simple filter parts; each nonzero member is its own single bit, so they combine
 * without overlap.
 */
using System;

namespace QUAREVIA.Market.Service.VisualParametersContract.Filtering
{
    [Flags]
    public enum SimpleFilterParameters
    {
        None = 0,
        ColumnTypeName = 1,
        ColumnGroupTypeName = 2,
        RemoveConditionButton = 4,
        ConditionOperatorName = 8
    }
}
