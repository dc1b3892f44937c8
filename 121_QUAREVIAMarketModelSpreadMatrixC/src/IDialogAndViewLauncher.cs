namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    /// <summary>
    /// Interface describes complete dialog launcher
    /// </summary>
    public interface IDialogAndViewLauncher
    {
        /// <summary>
        /// The price in symbolPriceInfo may be PRICE_INVALID_VALUE when it was built with the short
        /// constructor, and SymbolPriceInfo.Empty marks an unresolved symbol.
        /// </summary>
        void OpenChart(SymbolPriceInfo symbolPriceInfo);

        void OpenDefaultWindow(SymbolPriceInfo symbolPriceInfo);

        /// <summary>
        /// Opens the Trading Window.
        /// </summary>
        /// <param name="symbolPriceInfo">The price and symbol to use when launching the window</param>
        void OpenDefaultTradingWindow(SymbolPriceInfo symbolPriceInfo);
    }
}
