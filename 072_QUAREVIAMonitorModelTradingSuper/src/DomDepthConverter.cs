namespace QUAREVIA.Monitor.Model.TradingSupervisor
{
    /// <summary>
    /// In CDP, DomDepth 0 represents 'no dom', 1 represents dom with one bid/ask.
    /// In Monitor models have been updated to be consistent with CDP from the point of view of model's
    /// users. 0 represents dom with one bid/ask, and -1 is 'no dom'.
    /// All CDP interaction code uses CDP notation: 0 means 'no dom', 1 means one bid/ask and so on.
    /// Anything related to the models - Archive/State/Updates/UserRequests - is in the Monitor's notation: -1 is 'no dom', 0 means one bid/ask.
    /// </summary>
    public static class DomDepthConverter
    {
        /// <summary>
        /// Example: Monitor -1 (no DOM) maps to CDP 0, and Monitor 0 (one bid/ask) maps to CDP 1.
        /// </summary>
        public static int ConvertToCdpDomDepth(int monitorModelDomDepth)
        {
            //  DOM_DEPTH_UNKNOWN is -1, meaning no DOM in Monitor's notation,
            //  0 means 1 bid/ask and so on, in the Monitor's notation.
            //  But CDP has its own rules.
            return monitorModelDomDepth + 1;
        }
    }
}
