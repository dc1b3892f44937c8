namespace QUAREVIA.Framework.Core.DIOContract
{
    using System.ComponentModel;

    /// <summary>
    /// What a component is used as.
    /// </summary>
    public enum DIOComponentUsageKind
    {
        /// <summary>Used otherwise.</summary>
        [Description("Component")]
        Other,

        /// <summary>Used as a trading system.</summary>
        [Description("Trading System")]
        TradingSystem
    }
}
