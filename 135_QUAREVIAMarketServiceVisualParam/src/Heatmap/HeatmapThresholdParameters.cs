/*
 * Heatmap threshold flags: Operator is 1, and All sets every bit, Operator included.
 */
using System;

namespace QUAREVIA.Market.Service.VisualParametersContract.Heatmap
{
      [Flags]
    public enum HeatmapThresholdParameters : UInt32
    {
        None = 0,
        Operator = 1,

        All = UInt32.MaxValue
    }
}
