using System;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DragDrop
{
    /// <summary>
    /// Follows one price of a symbol while the market moves: the price is fixed when the provider is
    /// made (a given price, or the price at a given distance at that moment), and its distance in the
    /// price ladder is worked out again each time the calculator's prices change.
    /// </summary>
    internal sealed class DistanceBySymbolPrice : IDisposable
    {
        private readonly IContractCustomPriceCalculator _priceCalculator;
        private readonly SymbolId _symbolId;
        private readonly IPriceFormatter _priceFormatter;
        private readonly PriceKey? _price;
        private int? _distance;
        private bool _isDisposed;

        /// <summary>
        /// Raised when the distance of the price changes.
        /// </summary>
        public event EventHandler DistanceChanged;

        /// <summary>
        /// Follows the price found now at <paramref name="distance"/>.
        /// </summary>
        public DistanceBySymbolPrice(IContractCustomPriceCalculator priceCalculator, SymbolId symbolId, PriceType priceType,
            int distance, int maxDistance, IPriceFormatter priceFormatter)
            : this(priceCalculator, symbolId, priceType, priceCalculator.GetLastPrice(distance), maxDistance, priceFormatter)
        {
        }

        /// <summary>
        /// Follows <paramref name="price"/>.
        /// </summary>
        public DistanceBySymbolPrice(IContractCustomPriceCalculator priceCalculator, SymbolId symbolId, PriceType priceType,
            PriceKey price, int maxDistance, IPriceFormatter priceFormatter)
            : this(priceCalculator, symbolId, priceType, (PriceKey?)price, maxDistance, priceFormatter)
        {
        }

        private DistanceBySymbolPrice(IContractCustomPriceCalculator priceCalculator, SymbolId symbolId, PriceType priceType,
            PriceKey? price, int maxDistance, IPriceFormatter priceFormatter)
        {
            _priceCalculator = priceCalculator;
            _symbolId = symbolId;
            _priceFormatter = priceFormatter;
            _price = price;
            PriceType = priceType;
            MaxDistance = maxDistance;

            _distance = calculateDistance();
            _priceCalculator.PriceChanged += onPriceChanged;
        }

        /// <summary>
        /// Bid or ask side of the ladder the price belongs to.
        /// </summary>
        public PriceType PriceType { get; private set; }

        /// <summary>
        /// The last distance of the ladder; a price further away is out of view.
        /// </summary>
        public int MaxDistance { get; set; }

        /// <summary>
        /// The followed price, null when no price was found at the given distance.
        /// </summary>
        public double? Price
        {
            get { return _price.HasValue ? _price.Value.PriceValue : (double?)null; }
        }

        /// <summary>
        /// The followed price as the symbol shows its prices.
        /// </summary>
        public string PriceAsString
        {
            get { return Price.HasValue ? _priceFormatter.GetPriceAsNormalized(_symbolId, Price.Value) : string.Empty; }
        }

        /// <summary>
        /// The distance of the price in the ladder; meaningful while IsDistanceKnown.
        /// </summary>
        public int Distance
        {
            get { return _distance ?? -1; }
        }

        /// <summary>
        /// True when the price stands within the ladder (0 to MaxDistance).
        /// </summary>
        public bool IsDistanceKnown
        {
            get { return _distance.HasValue && _distance.Value >= 0 && _distance.Value <= MaxDistance; }
        }

        /// <summary>
        /// True when the price lies beyond the last distance of the ladder.
        /// </summary>
        public bool IsDistanceGreaterThanMaximum
        {
            get { return _distance.HasValue && _distance.Value > MaxDistance; }
        }

        /// <summary>
        /// How many rows the ladder lacks to show the price.
        /// </summary>
        public int MaximumDistanceExcess
        {
            get { return IsDistanceGreaterThanMaximum ? _distance.Value - MaxDistance : 0; }
        }

        /// <summary>
        /// Distance of the price from the market counted in ticks of the not compressed ladder;
        /// int.MaxValue when it can't be worked out.
        /// </summary>
        public int GetMarketDistance()
        {
            if (!Price.HasValue)
            {
                return int.MaxValue;
            }

            int? distance = _priceCalculator.GetNotCompressedDistance(Price.Value);
            return distance.HasValue ? Math.Abs(distance.Value) : int.MaxValue;
        }

        /// <summary>
        /// The price found now at <paramref name="distance"/> of this provider's ladder, null when there is
        /// no distance or no price there.
        /// </summary>
        public double? GetLastPrice(int? distance)
        {
            if (!distance.HasValue)
            {
                return null;
            }

            PriceKey? price = _priceCalculator.GetLastPrice(distance.Value);
            return price.HasValue ? price.Value.PriceValue : (double?)null;
        }

        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            _isDisposed = true;
            _priceCalculator.PriceChanged -= onPriceChanged;
        }

        private int? calculateDistance()
        {
            return _price.HasValue ? _priceCalculator.GetDistance(_price.Value) : null;
        }

        private void onPriceChanged(object sender, EventArgs e)
        {
            int? distance = calculateDistance();
            if (distance == _distance)
            {
                return;
            }

            _distance = distance;
            DistanceChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
