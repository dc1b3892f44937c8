namespace QUAREVIA.SymbolSearch.OBVONIA.ApplicationWrapperContract
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The host's side of the symbol search window: the key that unlocks the host's application
    /// object, the exchanges the user is entitled to, and the desktop alert for an exchange the
    /// user is not enabled for.
    /// </summary>
    [ComVisible(true)]
    [Guid("9B765262-0FA7-4F3C-9DB7-C269C5D84E46")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISymbolSearchWindowAxCallback
    {
        /// <summary>
        /// The key the window passes to the host's application object before it opens a view.
        /// </summary>
        string GetQUAREVIAApplicationKey();

        /// <summary>
        /// Ids of the exchanges enabled for real-time data.
        /// </summary>
        int[] GetPrimaryServiceEnabledExchanges();

        /// <summary>
        /// Ids of the exchanges enabled for delayed quotes.
        /// </summary>
        int[] GetDelayedQuotesEnabledExchanges();

        /// <summary>
        /// Ids of the exchanges enabled for end-of-day data.
        /// </summary>
        int[] GetEndOfDayDataEnabledExchanges();

        /// <summary>
        /// Tells the user that the exchange of the chosen symbol is not enabled.
        /// </summary>
        void ShowNotEnabledForExchangeDesktopAlert(string exchangeName);
    }
}
