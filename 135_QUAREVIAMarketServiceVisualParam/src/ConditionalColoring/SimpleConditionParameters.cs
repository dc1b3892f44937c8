using System;

namespace QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring
{
    /// <summary>
    /// Represents component containing a part of codition settings. Optionally used in customizing settings forms by application.
    /// </summary>
    [Flags]
    public enum SimpleConditionParameters : UInt32
    {
        /// <summary>
        /// Component represents nothing.
        /// </summary>
        None = 0, 

        /// <summary>
        /// Component represents operator.
        /// </summary>
        Operator = 1,

        /// <summary>
        /// Component represents foreground color .
        /// </summary>
        ForegroundColor = 2,

        /// <summary>
        /// Component represents background color .
        /// </summary>
        BackgroundColor = 4,

        /// <summary>
        /// Component represents colors.
        /// </summary>
        Colors = ForegroundColor | BackgroundColor,

        /// <summary>
        /// Component represents all.
        /// </summary>
        Header = uint.MaxValue,

        /// <summary>
        /// Component represents all.
        /// </summary>
        All = UInt32.MaxValue
    }
}
