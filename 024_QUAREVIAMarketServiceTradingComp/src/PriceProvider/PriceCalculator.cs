/*
 * Converts between prices and whole tick distances from an origin price, using a table of tick
 * sizes. SetTickSizeData must run first. It copies the table, sorts it by lower price bound,
 * validates it, and picks the tick size type; an invalid table becomes Undefined, which makes
 * every query return null. UpdateOriginPrice stores the origin already rounded to a tick. GetPrice
 * walks outward from the origin's interval, using up ticks one interval at a time. GetDistance
 * adds up the ticks in each interval between the origin and the target. A price outside every
 * interval, or a missing bound along the way, gives null.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.CdpClientContract.TickSizeInfo;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.TradingComponentsContract.PriceProvider;
using System;
using System.Collections.Generic;
using System.Linq;


namespace QUAREVIA.Market.Service.TradingComponents.PriceProvider
{
    internal sealed class PriceCalculator : IPriceCalculator
    {
        /// <summary>
        /// Returned by getPriceIntervalIndex when no interval contains the price or the price is
        /// null.
        /// </summary>
        private const int INVALID_TICK_SIZE_DATA_COLLECTION_INDEX = -1;

        public void SetTickSizeData(IEnumerable<TickSizeData> tickSizeDataCollection)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(tickSizeDataCollection, "tickSizeDataCollection");
            // The input is copied into a new list, so sorting it does not reorder the caller's
            // collection.
            _tickSizeDataCollection = new List<TickSizeData>(tickSizeDataCollection);
            // Items without a lower bound sort as negative infinity, so an interval that is open
            // at the bottom comes first. The intersection check in validateTickSize compares only
            // neighbours in this order.
            _tickSizeDataCollection.Sort(compareTickSizeDataByLowPriceBound);
            var isTickSizeDataCollectionValid = validateTickSize(_tickSizeDataCollection);
            // An invalid table makes the type Undefined, and then GetPrice, GetDistance and
            // RoundToNearest all return null.
            _tickSizeType = isTickSizeDataCollectionValid ? getTickSizeType() : TickSizeType.Undefined;
            // For Constant, only the first item's tick size is used anywhere; any extra items are
            // just reported.
            if (_tickSizeType == TickSizeType.Constant && _tickSizeDataCollection.Count > 1)
            {
                Log.Warn("[PriceCalculator.SetTickSizeData] Tick size type is Constant but tick size info collection has {0} items.", _tickSizeDataCollection.Count);
            }
        }

        public void UpdateOriginPrice(double? originPrice)
        {
            // The origin is rounded with the tick data set at this moment. Changing the tick data
            // later does not round it again. A null price, an Undefined type or a price outside
            // every interval leaves the origin null.
            _originPrice = roundToNearest(originPrice);
        }

        public double? GetPrice(int distance)
        {
            if (!isOriginPriceValid() || (_tickSizeType == TickSizeType.Undefined))
            {
                return null;
            }

            switch (_tickSizeType)
            {
                case TickSizeType.Constant:
                    // Example: origin 100.0, tick 0.25, distance 3. Round(100/0.25) = 400, plus 3
                    // gives 403, times 0.25 gives 100.75.
                    return getConstantPrice(_originPrice, distance, _tickSizeDataCollection[0].TickSize);
                case TickSizeType.PriceDependent:
                    return getPriceForPriceDependentTickSize(distance);
                default:
                    QUAREVIAUtils.Verify(false, "Invalid tick size type: {0}.", _tickSizeType);
                    return default(double?);
            }
        }

        public int? GetDistance(double price)
        {
            // The target is first rounded to its nearest tick, so an off-grid price counts the
            // distance to that tick.
            var roundedPrice = roundToNearest(price);

            if (!isOriginPriceValid() || !roundedPrice.HasValue || _tickSizeType == TickSizeType.Undefined)
            {
                return null;
            }

            switch (_tickSizeType)
            {
                case TickSizeType.Constant:
                    // Example: origin 100.0, target 100.75, tick 0.25. (0.75/0.25) rounds to 3.
                    return getDistanceForConstantPrice(_originPrice, roundedPrice.Value, _tickSizeDataCollection[0].TickSize);
                case TickSizeType.PriceDependent:
                    return getDistanceForPriceDependentTickSize(roundedPrice.Value);

                default:
                    Log.Error("[PriceCalculator.GetDistance] Invalid tick size type: {0}.", _tickSizeType);
                    return default(int?);
            }
        }

        public double? RoundToNearest(double price)
        {
            return roundToNearest(price);
        }

        /// <summary>
        /// Shared by UpdateOriginPrice, GetDistance and RoundToNearest. For PriceDependent, the
        /// price is rounded with the tick size of the first interval that contains it.
        /// </summary>
        private double? roundToNearest(double? price)
        {
            var roundedPrice = default(double?);

            if (!price.HasValue || _tickSizeType == TickSizeType.Undefined)
            {
                return null;
            }

            switch (_tickSizeType)
            {
                case TickSizeType.Constant:
                    roundedPrice = calculateRoundedPrice(_tickSizeDataCollection[0].TickSize, price.Value);
                    break;
                case TickSizeType.PriceDependent:
                    var index = getPriceIntervalIndex(price);
                    if (index != INVALID_TICK_SIZE_DATA_COLLECTION_INDEX)
                    {
                        roundedPrice = calculateRoundedPrice(_tickSizeDataCollection[index].TickSize, price.Value);
                    }
                    else
                    {
                        Log.Error("[PriceCalculator.roundToNearest] Unable to locate price in tick size info collection. Price: {0}", price);
                    }
                    break;
                default:
                    QUAREVIAUtils.Verify(false, "Invalid tick size type: {0}.", _tickSizeType);
                    break;
            }

            return roundedPrice;
        }

        private static double calculateRoundedPrice(double tickSize, double price)
        {
            return PriceScaleConversion.RoundPrice(price, tickSize, PriceRoundingRule.Nearest);
        }

        /// <summary>
        /// Accepts a table only if it is non-empty, its first item is not
        /// MonthTillExpirationDependent, and every item has the same, defined type. For
        /// PriceDependent, each item with both bounds must also have lower &lt;= upper and must not
        /// intersect the item before it in sorted order.
        /// </summary>
        private bool validateTickSize(ICollection<TickSizeData> tickSizeDataCollection)
        {
            if (tickSizeDataCollection.Count == 0)
            {
                Log.Error("[PriceCalculator.validateTickSize] Tick size data collection is empty.");
                return false;
            }

            var tickSizeType = _tickSizeDataCollection[0].TickSizeType;
            if (tickSizeType == TickSizeType.MonthTillExpirationDependent)
            {
                Log.Error("[PriceCalculator.validateTickSize] Tick size type TickSizeType.MonthTillExpirationDependent is not allowed.)");
                return false;
            }

            var previousTickSizeData = default(TickSizeData);

            foreach (var tickSizeData in _tickSizeDataCollection)
            {
                if (tickSizeData.TickSizeType == TickSizeType.Undefined || tickSizeData.TickSizeType != tickSizeType)
                {
                    Log.Error("[PriceCalculator.validateTickSize] Tick size data collection has items with different tick size type or/and undefined tick size type");
                    return false;
                }

                if (tickSizeType == TickSizeType.PriceDependent)
                {
                    // Items with an open bound skip both checks. They still become the previous
                    // item for the next comparison.
                    if (tickSizeData.LowerPriceBound.HasValue && tickSizeData.UpperPriceBound.HasValue)
                    {
                        if (DoubleUtility.Compare(tickSizeData.LowerPriceBound.Value, tickSizeData.UpperPriceBound.Value) > 0)
                        {
                            Log.Error("[PriceCalculator.validateTickSize] Tick size data collection has item with LowerPriceBound > UpperPriceBound.");
                            return false;
                        }

                        if (previousTickSizeData != null && isTicksizeDataIntersected(tickSizeData, previousTickSizeData))
                        {
                            Log.Error("[PriceCalculator.validateTickSize] Tick size data collection has intersected intervals. Intervals:[{0}..{1}], [{2}..{3}].",
                                        previousTickSizeData.LowerPriceBound, previousTickSizeData.UpperPriceBound,
                                        tickSizeData.LowerPriceBound, tickSizeData.UpperPriceBound);
                            return false;
                        }
                    }
                }

                previousTickSizeData = tickSizeData;
            }

            return true;
        }

        /// <summary>
        /// Two neighbours both open below, or both open above, always overlap. Equal lower or equal
        /// upper bounds also count as overlap. Otherwise they overlap only when the previous upper
        /// bound exceeds the current lower bound. So [1..2] and [2..5] are accepted, while [1..2]
        /// and [1.5..3] are rejected.
        /// </summary>
        private static bool isTicksizeDataIntersected(TickSizeData tickSizeData, TickSizeData previousTickSizeData)
        {
            if (!previousTickSizeData.LowerPriceBound.HasValue && !tickSizeData.LowerPriceBound.HasValue)
            {
                return true;
            }

            if (!previousTickSizeData.UpperPriceBound.HasValue && !tickSizeData.UpperPriceBound.HasValue)
            {
                return true;
            }

            if (tickSizeData.LowerPriceBound == previousTickSizeData.LowerPriceBound ||
                 tickSizeData.UpperPriceBound == previousTickSizeData.UpperPriceBound)
            {
                return true;
            }

            return DoubleUtility.Compare(previousTickSizeData.UpperPriceBound, tickSizeData.LowerPriceBound) > 0;
        }

        private bool isOriginPriceValid()
        {
            return _originPrice.HasValue;
        }

        private double? getPriceForPriceDependentTickSize(int distance)
        {
            // Math.Abs(int.MinValue) throws OverflowException, so this distance is turned away
            // before Abs is called below.
            if (distance == int.MinValue)
            {
                Log.Warn("[PriceCalculator.getPriceForPriceDependentTickSize] No price available for distance: {0}", distance);
                return null;
            }
            var priceIntervalIndex = getPriceIntervalIndex(_originPrice);
            if (priceIntervalIndex == INVALID_TICK_SIZE_DATA_COLLECTION_INDEX)
            {
                Log.Error("[PriceCalculator.getPriceForPriceDependentTickSize] Unable to locate price in tick size info collection. Price: {0}", _originPrice);
                return null;
            }

            // The walk begins in the origin's interval and moves up for distance >= 0 or down
            // otherwise. In each interval it counts the ticks from the reference (the origin at
            // first, then the bound where the walk enters) to the far bound. It stops in the first
            // interval that holds the remaining ticks or has no far bound.
            var isPositiveDistance = distance >= 0;
            var index = priceIntervalIndex;
            var countModifier = isPositiveDistance ? 1 : -1;
            var totalEffectedTickSizeDataItemsCount = 0;
            var absoluteDistance = Math.Abs(distance);

            while (index >= 0 && (index < _tickSizeDataCollection.Count))
            {
                var tickSizeData = _tickSizeDataCollection[index];
                var reference = (index == priceIntervalIndex) ?
                    _originPrice : (isPositiveDistance ? tickSizeData.LowerPriceBound : tickSizeData.UpperPriceBound);
                // A neighbouring interval that has no bound on the side the walk enters from
                // cannot provide a starting price.
                if (!reference.HasValue)
                {
                    Log.Error("[PriceCalculator.getPriceForPriceDependentTickSize] Unable to get price bound in tick size info collection.");
                    return null;
                }

                var boundPrice = isPositiveDistance ? tickSizeData.UpperPriceBound : tickSizeData.LowerPriceBound;

                var effectTickSizesCount = default(int?);
                if (boundPrice.HasValue)
                {
                    var isIntervalPriceRangeFitted = isPositiveDistance ? boundPrice.Value - reference.Value : reference.Value - boundPrice.Value;
                    effectTickSizesCount = (int)Math.Round(isIntervalPriceRangeFitted / tickSizeData.TickSize);
                }

                // The comparison is strict, so a distance that ends exactly on a bound moves on to
                // the next interval with 0 remaining. Example with [0..10] tick 1, [10..20] tick
                // 2, origin 8, distance 5: the first interval holds 2 ticks and 5 < 2 fails. The
                // second holds 5 ticks and 5 < 7 holds, leaving 3. (10/2 + 3) * 2 = 16.
                if (!effectTickSizesCount.HasValue || absoluteDistance < totalEffectedTickSizeDataItemsCount + effectTickSizesCount)
                {
                    var remainingDistanceFromFirstTradePrice = distance < 0
                                                                    ? distance + totalEffectedTickSizeDataItemsCount
                                                                    : distance - totalEffectedTickSizeDataItemsCount;
                    return getConstantPrice(reference, remainingDistanceFromFirstTradePrice, tickSizeData.TickSize);
                }

                totalEffectedTickSizeDataItemsCount += effectTickSizesCount.Value;
                index += countModifier;
            }

            // The walk ran off one end of the table before it had used up the distance.
            Log.Error("[PriceCalculator.getPriceForPriceDependentTickSize] Can't find appropriate interval for last {0} ticks.", distance - totalEffectedTickSizeDataItemsCount);
            return null;
        }

        private int getPriceIntervalIndex(double? price)
        {
            if (!price.HasValue)
            {
                return INVALID_TICK_SIZE_DATA_COLLECTION_INDEX;
            }

            // This is a linear scan in sorted order with inclusive bounds, so a price on a shared
            // boundary belongs to the lower interval. Missing bounds are treated as
            // double.MinValue or double.MaxValue.
            for (var i = 0; i < _tickSizeDataCollection.Count; i++)
            {
                var lowerPriceBound = _tickSizeDataCollection[i].LowerPriceBound.HasValue
                    ? _tickSizeDataCollection[i].LowerPriceBound.Value
                    : double.MinValue;

                var upperPriceBound = _tickSizeDataCollection[i].UpperPriceBound.HasValue
                    ? _tickSizeDataCollection[i].UpperPriceBound.Value
                    : double.MaxValue;

                if (DoubleUtility.Compare(price, lowerPriceBound) >= 0 && DoubleUtility.Compare(price, upperPriceBound) <= 0)
                {
                    return i;
                }
            }

            return INVALID_TICK_SIZE_DATA_COLLECTION_INDEX;
        }

        private TickSizeType getTickSizeType()
        {
            return _tickSizeDataCollection[0].TickSizeType;
        }

        private double? getConstantPrice(double? currentPrice, int distance, double tickSize)
        {
            if (!currentPrice.HasValue)
            {
                return null;
            }

            // Snaps the current price to the tick grid by rounding price/tick to an int, then adds
            // the distance and scales back up.
            return ((int)Math.Round(currentPrice.Value / tickSize) + distance) * tickSize;
        }

        private int? getDistanceForConstantPrice(double? pivotPrice, double targetPrice, double tickSize)
        {
            if (!pivotPrice.HasValue || (DoubleUtility.Compare(tickSize, 0) <= 0))
            {
                return null;
            }

            // The result is positive when the target is above the pivot and negative when it is
            // below.
            return (int)Math.Round((targetPrice - pivotPrice.Value) / tickSize);
        }

        private int? getDistanceForPriceDependentTickSize(double targetPrice)
        {
            var originPriceIndex = getPriceIntervalIndex(_originPrice);
            var targetPriceIndex = getPriceIntervalIndex(targetPrice);

            if ((originPriceIndex == INVALID_TICK_SIZE_DATA_COLLECTION_INDEX) ||
                 (targetPriceIndex == INVALID_TICK_SIZE_DATA_COLLECTION_INDEX))
            {
                Log.Error("[PriceCalculator.getDistanceForPriceDependentTickSize] Unable to locate price in tick size info collection. Price: {0}",
                    (originPriceIndex == INVALID_TICK_SIZE_DATA_COLLECTION_INDEX) ? _originPrice : targetPrice);
                return null;
            }

            // The ticks are added up across every interval from the lower price's interval to the
            // higher price's interval. The outer intervals are cut at the actual prices, and the
            // inner ones use their own bounds.
            var lowPriceIndex = Math.Min(targetPriceIndex, originPriceIndex);
            var highPriceIndex = Math.Max(targetPriceIndex, originPriceIndex);
            // Equal prices count as not less. Both indexes then match and the sum is 0.
            var isTargetPriceLess = DoubleUtility.Compare(targetPrice, _originPrice) < 0;
            var lowPrice = isTargetPriceLess ? targetPrice : _originPrice.Value;
            var highPrice = isTargetPriceLess ? _originPrice.Value : targetPrice;

            var result = 0;
            for (var i = lowPriceIndex; i <= highPriceIndex; i++)
            {
                var lowPriceInCurrentInterval = i == lowPriceIndex ? lowPrice : _tickSizeDataCollection[i].LowerPriceBound;
                var highPriceInCurrentInterval = i == highPriceIndex ? highPrice : _tickSizeDataCollection[i].UpperPriceBound;

                var distanceForCurrentIndex = default(int?);
                if (lowPriceInCurrentInterval.HasValue)
                {
                    // The arguments are passed as (high, low), so each interval adds zero or a
                    // negative count. Example with the table above, origin 8, target 16: the first
                    // interval gives (8-10)/1 = -2 and the second gives (10-16)/2 = -3, for a
                    // total of -5.
                    distanceForCurrentIndex = getDistanceForConstantPrice(
                        highPriceInCurrentInterval, lowPriceInCurrentInterval.Value, _tickSizeDataCollection[i].TickSize);
                }

                if (!distanceForCurrentIndex.HasValue)
                {
                    // An inner interval with an open bound cannot be measured, so the whole
                    // distance is unknown.
                    return null;
                }

                result += distanceForCurrentIndex.Value;
            }
            // The sign is flipped when the target is above the origin, so the -5 from the example
            // becomes 5, which matches GetPrice for distance 5.
            return isTargetPriceLess ? result : -result;
        }

        private static int compareTickSizeDataByLowPriceBound(TickSizeData first, TickSizeData second)
        {
            var firstLowerBoundValue = getLowerBoundPriceValue(first);
            var secondLowerBoundValue = getLowerBoundPriceValue(second);

            // Two items without a lower bound both map to negative infinity and compare as equal.
            return firstLowerBoundValue.CompareTo(secondLowerBoundValue);
        }

        private static double getLowerBoundPriceValue(TickSizeData tickSizeData)
        {
            return tickSizeData.LowerPriceBound.HasValue ? tickSizeData.LowerPriceBound.Value : double.NegativeInfinity;
        }

        /// <summary>
        /// Set only by SetTickSizeData, which replaces it with a sorted copy.
        /// </summary>
        private List<TickSizeData> _tickSizeDataCollection;
        private TickSizeType _tickSizeType;
        /// <summary>
        /// Always holds a price already rounded to a tick. Null means no usable origin, and then
        /// GetPrice and GetDistance return null.
        /// </summary>
        private double? _originPrice;
    }
}
