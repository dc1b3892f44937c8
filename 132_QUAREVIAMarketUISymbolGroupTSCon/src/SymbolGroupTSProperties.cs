namespace QUAREVIA.Market.UI.SymbolGroupTS.Controls
{
    /// <summary>
    /// Enumerates available fields in Symbol Group Time & Sales control.
    /// </summary>
    public enum SymbolGroupTSField
    {
        Volume,
        Contract,
        Price,
        Time
    }

    /// <summary>
    /// Represents Symbol Group Time & Sales properties.
    /// </summary>
	public struct SymbolGroupTSProperties
	{
        /// <summary>
        /// Array of displayed fields
        /// <remarks>(and their order is)</remarks>
        /// </summary>
		public SymbolGroupTSField[] Fields;
        /// <summary>
        /// Fields defaults to null in a default struct, so readers must handle a missing array as
        /// well as an empty one.
        /// </summary>
        public bool ShowTradesFromTop;
		public int MaxItemsCount;
        /// <summary>
        /// No unit or range is checked here; zero or negative values are accepted as they stand.
        /// </summary>
        public int UpdateGridInterval;
        public TimeResolution TimeDisplayResolution;
	}
}
