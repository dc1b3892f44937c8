/*
 * Combines the order graphics formatting with the latest scale data from an observer, so that
 * order sizes can be formatted, stepped and parsed. Each call reads the observer's last value when
 * it runs. Without scale data, each call falls back: formatting gives an empty string, stepping
 * gives back the size unchanged, and parsing skips rounding. The constructor subscribes to the
 * observer's state and value events and passes them on as DataIsAvailable and
 * FormatParametersChanged. Dispose removes both handlers and releases the observer.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderSizeFormatter;
using System;


namespace QUAREVIA.Market.Service.TradingComponents.OrderSizeFormatter
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    public class OrderSizeFormatter : IOrderSizeFormatter, IDisposable
    {
        /// <summary>
        /// The source of scale data. It is subscribed to in the constructor and released in
        /// Dispose, so this object owns its lifetime.
        /// </summary>
        private IObserver<ScaleData> _scaleDataObserver;
        private IOrderGraphics _orderGraphics;
        /// <summary>
        /// Set by Dispose. Both handlers check it, so observer events that arrive after disposal
        /// are not passed on.
        /// </summary>
        private bool _disposed;
        private IOrdPosTrkUtility _ordPosTrkUtility;

        public OrderSizeFormatter(IObserver<ScaleData> scaleDataObserver, IOrderGraphics orderGraphics, IOrdPosTrkUtility ordPosTrkUtility)
        {
            _scaleDataObserver = QUAREVIAUtils.EnsureArgumentNotNull(scaleDataObserver, "[OrderSizeFormatter] ScaleDataObserver can not be null.");
            _orderGraphics = QUAREVIAUtils.EnsureArgumentNotNull(orderGraphics, "[OrderSizeFormatter] OrderGraphics can not be null.");
            _ordPosTrkUtility = QUAREVIAUtils.EnsureArgumentNotNull(ordPosTrkUtility, "[OrderSizeFormatter] OrdPosTrkUtility can not be null.");
            // Both subscriptions are undone in Dispose. Any handler added here must also be
            // removed there.
            _scaleDataObserver.StateChanged += _scaleDataObserver_StateChanged;
            _scaleDataObserver.LastChanged += _scaleDataObserver_LastChanged;
        }
        public event EventHandler FormatParametersChanged;

        public event EventHandler DataIsAvailable;

        public string FormatOrderSizePlain(decimal orderSize, ushort maxLength)
        {
            var scaleData = _scaleDataObserver.GetLast();
            // Until scale data has arrived, callers get an empty string rather than a partly
            // formatted size.
            return (scaleData != null) ? _orderGraphics.FormatOrderSizePlain(orderSize, maxLength, scaleData.ExtraResolutionForHighPrecision) : string.Empty;
        }

        public decimal GetOrderSizeAtDistanceFromCurrent(decimal currentOrderSize, int distance, ushort maxLength)
        {
            var scaleData = _scaleDataObserver.GetLast();
            // With no scale data, the distance is ignored and the current size comes back as it
            // is.
            return (scaleData != null) ? _orderGraphics.IncrementOrderSize(currentOrderSize, distance, maxLength, scaleData.ExtraResolutionForHighPrecision, scaleData.VolumeDeltaMinSize) : currentOrderSize;
        }

        public bool TryParseOrderSize(string formattedOrderSize, out decimal orderSize)
        {
            // A parse failure returns false before scale data is read, whether or not any has
            // arrived.
            if (!_orderGraphics.TryParseOrderSize(formattedOrderSize, out orderSize))
            {
                return false;
            }

            var scaleData = _scaleDataObserver.GetLast();
            if (scaleData == null)
            {
                // With no scale data, the parsed value is returned unrounded and still reported as
                // a success.
                return true;
            }

            orderSize= _ordPosTrkUtility.RoundOrderSize(orderSize, scaleData.VolumeDeltaMinSize);
            return true;
        }

        public bool IsFractionalVolume()
        {
            var scaleData = _scaleDataObserver.GetLast();
            // The volume is fractional when the minimum volume step has a fractional part. For
            // example, 0.5 % 1 = 0.5 gives true, while 1 % 1 and 2 % 1 are 0 and give false.
            // Missing scale data also gives false.
            return (scaleData != null) && (scaleData.VolumeDeltaMinSize % 1) != 0;
        }

        private void _scaleDataObserver_StateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            if (_disposed)
            {
                return;
            }

            // Only WorkCompleted raises DataIsAvailable; every other observer status is ignored.
            if (e.Data.Status == ObserverStatus.WorkCompleted)
            {
                DataIsAvailable.SafeInvoke(this, EventArgs.Empty);
            }
        }

        private void _scaleDataObserver_LastChanged(object sender, DataEventArgs<ScaleData> e)
        {
            if (_disposed)
            {
                return;
            }

            // The observer's own event args are passed on, so subscribers receive the new
            // ScaleData in e.
            FormatParametersChanged.SafeInvoke(this, e);
        }

        public void Dispose()
        {
            Log.Info("[OrderSizeFormatter.Dispose] Formatter disposing, _isDisposed = {0}", _disposed);

            // A second Dispose only logs. It does not unsubscribe or release the observer again.
            if (!_disposed)
            {
                _scaleDataObserver.LastChanged -= _scaleDataObserver_LastChanged;
                _scaleDataObserver.StateChanged -= _scaleDataObserver_StateChanged;
                _scaleDataObserver.Release();
            }

            _disposed = true;
            Log.Info("[OrderSizeFormatter.Dispose] Formatter disposed.");
        }
    }
}
