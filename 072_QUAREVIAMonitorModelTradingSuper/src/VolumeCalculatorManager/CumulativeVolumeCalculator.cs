/*
 * Sums order-book volume for one price type up to a given price. Calculate filters the entries to
 * the non-empty ones of the configured price type and keeps their order. It can then check that
 * the price lies between the first and last of them. Finally it adds every volume whose price
 * compares at or below the target on the split ladder. The injected price comparator decides both
 * the range check and which levels are counted.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract.Dom;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.VolumeCalculatorManager
{
    /// <summary>
    /// Cumulative volume calculator.
    /// </summary>
    internal sealed class CumulativeVolumeCalculator : IVolumeCalculator
    {
        public CumulativeVolumeCalculator(IPriceComparator priceComparator, PriceType priceType,
            bool toReturnLastVolumeForAfterLast)
        {
            ExceptionUtils.Verify(priceType != PriceType.PriceTypeNone, "Invalid type of price");
            _priceComparator = ExceptionUtils.EnsureArgumentNotNull(priceComparator, "priceComparator");
            _priceType = priceType;
            _toReturnLastVolumeForAfterLast = toReturnLastVolumeForAfterLast;
        }

        public decimal? Calculate(IEnumerable<VolumeData> domDataCollection, double price)
        {
            if (domDataCollection == null)
            {
                Log.Error("[CumulativeVolumeCalculator.Calculate] DOM data collection is null.");
                return null;
            }

            var result = getCumulativeVolume(domDataCollection, price, _priceType, _toReturnLastVolumeForAfterLast);
            return result;
        }

        /// <summary>
        /// With the flag false, a price outside the first-to-last range or an empty filtered list
        /// gives null. With it true, the range check is skipped and the result is always a number,
        /// 0 when nothing matches.
        /// </summary>
        private decimal? getCumulativeVolume(IEnumerable<VolumeData> domDataSeries, double price, PriceType priceType,
            bool toReturnLastVolumeForAfterLast)
        {
            IList<VolumeData> priceTypeFilteredDomData = filterDomDataSeries(domDataSeries, priceType);
            if (!toReturnLastVolumeForAfterLast && !isPriceBetweenLowestAndHighestDomPrice(price, priceTypeFilteredDomData))
            {
                return null;
            }

            decimal? result = calculateCumulativeVolume(priceTypeFilteredDomData, price);
            return result;
        }

        private static IList<VolumeData> filterDomDataSeries(IEnumerable<VolumeData> domDataSeries,
            PriceType priceType)
        {
            var result = new List<VolumeData>();
            foreach (VolumeData volumeData in domDataSeries)
            {
                // The cast makes this a reference comparison, so only the shared Empty instance is
                // dropped, not entries that equal it in value.
                if ((object)volumeData != VolumeData.Empty && volumeData.PriceType == priceType)
                {
                    result.Add(volumeData);
                }
            }

            return result;
        }

        private bool isPriceBetweenLowestAndHighestDomPrice(double price,
            IList<VolumeData> domDataSeries)
        {
            if (domDataSeries.Count == 0)
            {
                return false;
            }

            // Only the first and last filtered entries are checked, so this relies on the series
            // order: the price must compare at or below the first and at or above the last.
            return _priceComparator.CompareOnLadder(price, domDataSeries[0].Price) <= 0 &&
                _priceComparator.CompareOnLadder(price, domDataSeries[domDataSeries.Count - 1].Price) >= 0;
        }

        private decimal calculateCumulativeVolume(IList<VolumeData> domDataCollection, double price)
        {
            decimal cumulativeVolume = 0.0m;
            for (int index = 0; index < domDataCollection.Count; ++index)
            {
                // Every level is tested, not just a leading run; for example, volumes 5, 3 and 2
                // where only the first two compare at or below the price give 8.
                if (_priceComparator.CompareOnSplitLadder(domDataCollection[index].Price, price, _priceType) <= 0)
                {
                    cumulativeVolume += domDataCollection[index].Volume;
                }
            }

            return cumulativeVolume;
        }

        private IPriceComparator _priceComparator;
        private readonly bool _toReturnLastVolumeForAfterLast;
        private readonly PriceType _priceType;
    }
}
