namespace QUAREVIA.Framework.Core.PreferencesContract.SystemWide
{
    /// <summary>
    /// How trade values are coloured.
    /// </summary>
    public enum TradeColoringMode
    {
        /// <summary>By the sign of the change.</summary>
        BySign,

        /// <summary>By the aggressive side of the trade.</summary>
        ByAggressiveSide,

        /// <summary>Same as <see cref="ByAggressiveSide"/>.</summary>
        Aggressive = ByAggressiveSide
    }
}
