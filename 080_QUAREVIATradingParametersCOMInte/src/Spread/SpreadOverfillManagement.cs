namespace QUAREVIA.Trading.Parameters.COMInterop.Spread
{
    /// <summary>
    /// Members carry implicit values 0, 1 and 2 in declaration order. Inserting or reordering
    /// members would change the numbers that COM clients already send.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true), System.Runtime.InteropServices.Guid("B1B9434B-76B0-4909-BE73-827E50DFB4D0")]
    public enum SpreadOverfillManagement
    {
        /// <summary>
        ///Use default setting from Web Parameters
        /// </summary>
        None,

        /// <summary>
        ///QUAREVIA will automatically upspread the filled leg if the other leg doesn't have enough open volume to fill all the unfilled volume
        /// </summary>
        AutoHedge,

        /// <summary>
        /// QUAREVIA will cancel the order instead of automatically upspreading the filled leg
        /// </summary>
        Avoid,
    }
}
