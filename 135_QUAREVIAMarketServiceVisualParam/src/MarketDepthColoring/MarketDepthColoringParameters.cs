/*
 * Market depth coloring flags; ColorLabel is 1 + 2 = 3, covering both the start and end color
 * bits.
 */
using System;

namespace QUAREVIA.Market.Service.VisualParametersContract.MarketDepthColoring
{
[Flags]
    public enum MarketDepthColoringParameters : UInt32
    {
        None = 0,
        StartColor = 1,
        EndColor = 2,
        ColorLabel = 1 + 2,
        GradientDirection = 4,

        All = UInt32.MaxValue
    }
}
