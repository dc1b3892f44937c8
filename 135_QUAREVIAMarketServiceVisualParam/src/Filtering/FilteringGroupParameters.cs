/*
 * Flags naming filtering group parts; composites keep their base bit, e.g. GroupOperatorPrefix is
 * 4 | 8 = 12.
 */
using System;

namespace QUAREVIA.Market.Service.VisualParametersContract.Filtering
{
    [Flags]
    public enum FilteringGroupParameters
    {
        None = 0,
        WatchListName = 1,
        WatchListNameWatermark = 1 + 2,
        GroupOperator = 4,
        GroupOperatorPrefix = 4 + 8,
        GroupOperatorPostfix = 16 + 4,
    }
}
