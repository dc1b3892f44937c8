/*
 * Shows an order's size, formatted with the volume precision from scale data for the order's
 * symbol. Subscribe opens a scale-data observer and refreshes at once if data is already there.
 * Unsubscribe releases the observer. State reports the observer's status, or NotRequested while
 * none is held. The text stays empty until scale data has arrived. The parameterless
 * GetFormattedValue re-formats only when the observer's latest scale data differs from the copy
 * cached at the last formatting.
 */
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    internal sealed class OrderSizeOutput : OrderValueOutputBase<decimal>
    {
        public OrderSizeOutput(
            IOrderGraphics orderGraphics,
            IScaleProvider scaleProvider,
            IOrderState orderState)
        {
            _orderGraphics = orderGraphics;
            _scaleProvider = scaleProvider;
            // Kept so Subscribe and the parameterless GetFormattedValue can use the order state
            // after construction; it is the state passed to the constructor.
            _orderState = orderState;

            Update(orderState);
        }

        /// <summary>
        /// NotRequested whenever no observer is held, i.e. before Subscribe and after Unsubscribe;
        /// otherwise the observer status is converted.
        /// </summary>
        public override ValueRequestState State => _scaleDataObserver == null ? ValueRequestState.NotRequested : ObserverStatusConverter.Convert(_scaleDataObserver.GetState().Status);

        public override void Subscribe()
        {
            base.Subscribe();

            _scaleDataObserver = _scaleProvider.Subscribe(_orderState.Symbol, DataUpdateMode.CurrentValue);

            // When the observer already reports DataReceived, the output is refreshed at once with
            // the stored order state.
            if (State == ValueRequestState.DataReceived)
            {
                Update(_orderState);
            }
        }

        public override void Unsubscribe()
        {
            if (_scaleDataObserver != null)
            {
                // Released and then nulled, so State falls back to NotRequested.
                _scaleDataObserver.Release();
                _scaleDataObserver = null;
            }

            base.Unsubscribe();
        }

        protected override decimal GetValue(IOrderState orderState)
            => orderState.PlacedOrder.Size;

        protected override string GetFormattedValue(IOrderState orderState)
        {
            // Because || short-circuits, GetLast is called only when State is DataReceived, which
            // requires a non-null observer.
            if (State != ValueRequestState.DataReceived || _scaleDataObserver.GetLast() == null)
            {
                return string.Empty;
            }

            decimal orderSize = GetValue();

            // Cached so the parameterless overload can tell when newer scale data has arrived.
            _scaleData = _scaleDataObserver.GetLast();

            string result = formatOrderSize(orderSize, _scaleData);

            // Fill size is appended only for a non-zero fill that differs from the order size.
            // Parentheses mean nothing remains and square brackets mean some size is still open.
            // For example, size 10, filled 4, remaining 6 gives roughly "10[4]", while remaining 0
            // gives "10(4)", each number formatted by the graphics service.
            if (orderState.FillSize != decimal.Zero && orderState.FillSize != orderSize)
            {
                string f = formatOrderSize(orderState.FillSize, _scaleData);
                result += orderState.RemainSize == decimal.Zero ? "(" + f + ")" : "[" + f + "]";
            }

            return result;
        }

        public override string GetFormattedValue()
        {
            // Re-formats only when the observer's last scale data differs from the cached copy,
            // using object.Equals so two nulls count as equal. _scaleDataObserver is used without
            // a null check, so Subscribe must have run first.
            if (!object.Equals(_scaleDataObserver.GetLast(), _scaleData))
            {
                FormattedValue = GetFormattedValue(_orderState);
            }

            return FormattedValue;
        }

        private string formatOrderSize(decimal orderSize, ScaleData scaleData)
            => _orderGraphics.FormatOrderSize(
                orderSize, getMaxOrderSizeLength(scaleData), getFractionalPartLength(scaleData));

        /// <summary>
        /// Width is five integer positions, one more, then the fractional digits. For example, 2
        /// fractional digits give 5 + 1 + 2 = 8, and none give 6.
        /// </summary>
        private static int getMaxOrderSizeLength(ScaleData scaleData)
            => MAX_INTEGER_ORDER_SIZE_LENGTH + 1 + getFractionalPartLength(scaleData);

        /// <summary>
        /// Zero fractional digits when scale data is missing or VolumeDisplay is 0; otherwise
        /// ExtraResolutionForHighPrecision sets the count.
        /// </summary>
        private static int getFractionalPartLength(ScaleData scaleData)
            => scaleData == null || scaleData.VolumeDisplay == 0
                ? 0
                : scaleData.ExtraResolutionForHighPrecision;

        private const int MAX_INTEGER_ORDER_SIZE_LENGTH = 5;

        private readonly IOrderGraphics _orderGraphics;

        private readonly IScaleProvider _scaleProvider;

        /// <summary>
        /// Null while not subscribed; State and both formatting paths depend on this.
        /// </summary>
        private IObserver<ScaleData> _scaleDataObserver;

        private readonly IOrderState _orderState;

        /// <summary>
        /// Scale data used at the last formatting, compared against the observer's latest value.
        /// </summary>
        private ScaleData _scaleData;
    }
}
