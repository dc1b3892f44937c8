namespace QUAREVIA.SymbolSearch.OBVONIA.ApplicationWrapperContract
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The symbol search window as the host sees it: the host hands it its callback after
    /// creating it and takes it back before releasing it.
    /// </summary>
    [ComVisible(true)]
    [Guid("7D25DF4D-A7C5-4504-A968-8BD033C38720")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISymbolSearchWindowAx
    {
        /// <summary>
        /// Hands the window the host's callback.
        /// </summary>
        void SetSymbolSearchViewCallback(ISymbolSearchWindowAxCallback target);

        /// <summary>
        /// Takes the host's callback back.
        /// </summary>
        void ResetSymbolSearchViewCallback();
    }
}
