namespace QUAREVIA.Trading.Parameters.COMInterop.Spread
{
    /// <summary>
    /// COM clients see this enum through its GUID and pass raw integers, so Price, NetChange and
    /// Yield must keep values 0, 1 and 2.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true), System.Runtime.InteropServices.Guid("314D3DFF-2019-4127-80A0-77C975072D5C")]
    public enum SpreadLegType
    {
        /// <summary>
        /// % of the entire quote
        /// </summary>
        Price = 0, // 0x00000000

        /// <summary>
        /// % of the other leg net change (for spread replication)
        /// </summary>
        NetChange = 1, // 0x00000001

        /// <summary>
        /// % from the yield of the other instrument of simple spread
        /// </summary>
        Yield = 2
    }
}
