namespace QUAREVIA.Framework.Interop.ComponentsContract.TradingContextManager
{
    /// <summary>
    /// A window that trades in the host's trading context.
    /// </summary>
    public interface ITradingWindowAx
    {
        /// <summary>
        /// Hands the window its trading context; called once, before the window is initialized.
        /// </summary>
        void SetTradingContextManager(ITradingContextManagerAx tradingContextManagerAx);
    }
}
