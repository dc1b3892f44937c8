namespace QUAREVIA.Trading.FxQuoteboard.OBVONIA.ApplicationWrapperContract
{
    using System.Runtime.InteropServices;
    using QUAREVIA.Framework.Interop.ComponentsContract.TradingContextManager;

    /// <summary>
    /// The FX quoteboard window as the host sees it: the host hands it its callback and its
    /// trading context manager after creating it, adds symbols to it, and takes the callback back
    /// before releasing it.
    /// </summary>
    [ComVisible(true)]
    [Guid("8F8A837C-3F85-407D-BFBA-4300D98D522F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFxQuoteboardAx
    {
        /// <summary>
        /// Hands the window the host's callback.
        /// </summary>
        void SetCallback(IFxQuoteboardAxCallback fxQuoteboardAxCallback);

        /// <summary>
        /// Takes the host's callback back.
        /// </summary>
        void ResetCallback();

        /// <summary>
        /// Adds a row for the symbol.
        /// </summary>
        void AddSymbol(string symbol);

        /// <summary>
        /// Hands the window the host's trading context manager (account selection).
        /// </summary>
        void SetTradingContextManager(ITradingContextManagerAx tradingContextManagerAx);
    }
}
