namespace QUAREVIA.Trading.FxQuoteboard.OBVONIA.ApplicationWrapperContract
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The host's side of the FX quoteboard window: the dialogs its context menu opens.
    /// </summary>
    [ComVisible(true)]
    [Guid("64593A64-FDFC-447C-A4BE-20EB67FAA5AB")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFxQuoteboardAxCallback
    {
        /// <summary>
        /// Opens the host's portfolio dialog.
        /// </summary>
        void ShowPortfolioDialog();

        /// <summary>
        /// Opens the host's trading preferences dialog.
        /// </summary>
        void ShowTradingPreferencesDialog();
    }
}
