using System;

namespace QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring
{
    /// <summary>
    /// Represents component containing a part of codition settings. Optionally used in customizing settings forms by application.
    /// </summary>
    [Flags]
    public enum ConditionalColoringGroupParameters : UInt32
    {
        /// <summary>
        /// Component represents nothing.
        /// </summary>
        None = 0,

        /// <summary>
        /// Every bit set, so a test for any component succeeds.
        /// </summary>
        All = UInt32.MaxValue
    }
}
