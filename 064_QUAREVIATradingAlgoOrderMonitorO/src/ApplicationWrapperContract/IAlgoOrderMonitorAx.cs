namespace QUAREVIA.Trading.AlgoOrderMonitor.OBVONIA.ApplicationWrapperContract
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The algo order monitor window as the host sees it: the host hands it its callback after
    /// creating it, takes it back before releasing it, and opens the column dialog from its menu.
    /// </summary>
    [ComVisible(true)]
    [Guid("1507818C-FC09-445B-A30C-324CF2C46590")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAlgoOrderMonitorAx
    {
        /// <summary>
        /// Hands the window the host's callback.
        /// </summary>
        void SetCallback(IAlgoOrderMonitorAxCallback algoOrderMonitorAxCallback);

        /// <summary>
        /// Takes the host's callback back.
        /// </summary>
        void ResetCallback();

        /// <summary>
        /// Opens the dialog that adds columns to the order grid.
        /// </summary>
        void OpenAddColumnDialog();
    }
}
