using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider;

namespace QUAREVIA.Market.Service.TradingComponents.OrderGraphics
{
    /// <summary>
    /// OrderTooltipProvider class.
    /// </summary>
    internal sealed class OrderTooltipProvider : IOrderTooltipProvider
    {
        /// <summary>
        /// The order state.
        /// </summary>
        private readonly IOrderState _orderState;

        /// <summary>
        /// Order graphics.
        /// </summary>
        private readonly OrderGraphics _orderGraphics;

        /// <summary>
        /// The order data provider.
        /// </summary>
        private readonly IWorkingOrderProvider _workingOrderProvider;

        /// <summary>
        /// The observer.
        /// </summary>
        private IObserver<IOrderState> _orderDetailsObserver;

        /// <summary>
        /// The tooltip.
        /// </summary>
        private string _tooltip;

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderTooltipProvider"/> class.
        /// </summary>
        /// <param name="orderGraphics">Order graphics value.</param>
        /// <param name="workingOrderProvider">The order data provider.</param>
        /// <param name="orderState">The order state.</param>
        public OrderTooltipProvider(
            OrderGraphics orderGraphics,
            IWorkingOrderProvider workingOrderProvider,
            IOrderState orderState)
        {
            _orderGraphics = QUAREVIAUtils.EnsureValueNotNull(orderGraphics, nameof(orderGraphics));
            _workingOrderProvider = QUAREVIAUtils.EnsureArgumentNotNull(workingOrderProvider, nameof(workingOrderProvider));
            _orderState = QUAREVIAUtils.EnsureArgumentNotNull(orderState, nameof(orderState));
            _orderDetailsObserver = null;
        }

        #region IOrderTooltipProvider members

        /// <summary>
        /// Gets the tooltip text.
        /// </summary>
        /// <returns>The tooltip text.</returns>
        public string GetTooltipText()
        {
            // The tooltip is built once on first request; later calls return the cached text,
            // which the observer handlers keep current.
            try
            {
                if (!string.IsNullOrEmpty(_tooltip))
                {
                    return _tooltip;
                }
                
                // The first text comes from the state passed in at construction, so a tooltip is
                // available before the subscription delivers anything.
                _tooltip = _orderGraphics.GetOrderTooltipText(_orderState);

                // The subscription is made only once; if the text is empty, later calls keep the
                // existing observer in this field.
                if (_orderDetailsObserver == null)
                {
                    _orderDetailsObserver = _workingOrderProvider.Subscribe(_orderState);
                    _orderDetailsObserver.StateChanged += orderDetailsObserverOnStateChanged;
                    _orderDetailsObserver.LastChanged += orderDetailsObserverOnLastChanged;
                }
                
                return _tooltip;
            }
            catch (System.InvalidOperationException ex)
            {
                // On failure the cached text is returned as it stands, which may still be null on
                // the first call.
                Log.Error(ex, "[OrderTooltipProvider.GetTooltipText] Exception occured.");
                return _tooltip;
            }
        }

        /// <summary>
        /// Performs tasks associated with freeing, releasing, or resetting managed resources.
        /// </summary>
        public void Dispose()
        {
            // Handlers are detached before Release so no update reaches this instance after
            // disposal; a second Dispose does nothing because the field is nulled.
            if (_orderDetailsObserver != null)
            {
                _orderDetailsObserver.StateChanged -= orderDetailsObserverOnStateChanged;
                _orderDetailsObserver.LastChanged -= orderDetailsObserverOnLastChanged;
                _orderDetailsObserver.Release();
                _orderDetailsObserver = null;
            }
        }

        #endregion

        #region Private members

        /// <summary>
        /// Gets called when when the state of order observer is changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">State of the order observer.</param>
        private void orderDetailsObserverOnStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            Log.Debug("[OrderTooltipProvider.orderDetailsObserverOnStateChanged] Query observer state changed: {0}.", e.Data);
            
            // Only a Normal state guarantees GetLast holds usable data; other states keep the
            // previous tooltip.
            if (e.Data.Status == ObserverStatus.Normal)
            {
                _tooltip = _orderGraphics.GetOrderTooltipText(_orderDetailsObserver.GetLast());
            }               
        }

        /// <summary>
        /// Gets called when when the order details observer value changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The data event args.</param>
        private void orderDetailsObserverOnLastChanged(object sender, DataEventArgs<IOrderState> e)
        {
            // The event data is not used; the text is rebuilt from the observer's latest value
            // instead.
            _tooltip = _orderGraphics.GetOrderTooltipText(_orderDetailsObserver.GetLast());
        }

        #endregion
    }
}
