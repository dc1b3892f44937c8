/*
 * Flags naming histogram group parts; single bits mark each setting, while ColorLabel and
 * LocationOfAxis gather several.
 */
using System;

namespace QUAREVIA.Market.Service.VisualParametersContract.Histogram
{
    [Flags]
    public enum HistogramGroupParameters : UInt32
    {
        None = 0,
        PositiveColor = 1,
        NegativeColor = 2,
        ColorLabel = 1 + 2,
        ThicknessOfBars = 4,
        ShowBarsOnly = 8,
        LocationOfAxisLeftRight = 16,
        LocationOfAxisAllLeft = 32,
        LocationOfAxisCenter = 64,
        LocationOfAxisAllRight = 128,
        /// <summary>
        /// Adding distinct bits equals OR-ing them: 16 + 32 + 64 + 128 = 240.
        /// </summary>
        LocationOfAxis = LocationOfAxisLeftRight + LocationOfAxisAllLeft + LocationOfAxisCenter +
                         LocationOfAxisAllRight,

        All = UInt32.MaxValue
    }
}
