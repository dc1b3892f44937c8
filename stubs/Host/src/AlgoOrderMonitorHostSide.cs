// Stand-in for the native host application (not part of this code and not rebuilt): the host's side
// of an algo order monitor window (IAlgoOrderMonitorAx and its callback).

using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.AlgoOrderMonitor.OBVONIA.ApplicationWrapperContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's side of an algo order monitor: hands the monitor its callback before the window is
    /// initialized and takes the orders dragged out of its grid.
    /// </summary>
    public sealed class AlgoOrderMonitorHostSide : IAlgoOrderMonitorAxCallback, IDisposable
    {
        private IAlgoOrderMonitorAx _monitor;

        /// <summary>Connects to <paramref name="monitor"/>.</summary>
        public AlgoOrderMonitorHostSide(IAlgoOrderMonitorAx monitor)
        {
            _monitor = QUAREVIAUtils.EnsureArgumentNotNull(monitor, "monitor");
            _monitor.SetCallback(this);
        }

        /// <summary>The order last dragged out of the monitor (symbol, gateway account, client order id), or null.</summary>
        public Tuple<string, int, string> DraggedOrder { get; private set; }

        /// <summary>The stand-in's windows take no dropped order: the drag is kept and logged.</summary>
        public void StartOrderDragging(string symbol, int gatewayAccountId, string clientOrderId)
        {
            DraggedOrder = Tuple.Create(symbol, gatewayAccountId, clientOrderId);
            Log.Info("[AlgoOrderMonitorHostSide.StartOrderDragging] Order {0} of '{1}' in account {2} dragged; no window of the stand-in takes it.",
                clientOrderId, symbol, gatewayAccountId);
        }

        /// <summary>Takes the callback back from the monitor.</summary>
        public void Dispose()
        {
            if (_monitor != null)
            {
                _monitor.ResetCallback();
                _monitor = null;
            }
        }
    }
}
