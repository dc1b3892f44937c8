namespace QUAREVIA.Trading.AlgoOrderMonitor.OBVONIA.ApplicationWrapperContract
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The host's side of the algo order monitor window: an order row dragged out of the grid
    /// becomes a drag of that order in the host.
    /// </summary>
    [ComVisible(true)]
    [Guid("EB175FC8-ED29-4C40-80F3-D5854020327C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAlgoOrderMonitorAxCallback
    {
        /// <summary>
        /// Starts dragging the order of that symbol, gateway account and client order id.
        /// </summary>
        void StartOrderDragging(string symbol, int gatewayAccountId, string clientOrderId);
    }
}
