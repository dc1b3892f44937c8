/*
 * Heatmap group flags: just None and All, which sets every bit.
 */
using System;

namespace QUAREVIA.Market.Service.VisualParametersContract.Heatmap
{
  [Flags]
    public enum HeatmapGroupParameters : UInt32
    {
        None = 0,


        All = UInt32.MaxValue
    }
}
