/*
 * Pairs a filter with a sorted private copy of its instrument list. The filter's id alone decides
 * equality and hashing, so swapping the filter data or instruments keeps the item's identity.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.Filters;
using System;
using System.Collections.Generic;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.WatchList
{
    internal sealed class FilterWatchListItem
    {
        public FilterWatchListItem(IFilterData filterData, IList<string> instruments)
        {
            _filterData = QUAREVIAUtils.EnsureArgumentNotNull(filterData, nameof(filterData));
            // Routing through UpdateInstrumentList stores a sorted copy rather than the caller's
            // list.
            UpdateInstrumentList(QUAREVIAUtils.EnsureArgumentNotNull(instruments, nameof(instruments)));
        }

        public IFilterData FilterData
        {
            get => _filterData;
            set => _filterData = QUAREVIAUtils.EnsureArgumentNotNull(value, "filterData");
        }

        public IList<string> Instruments => _instruments;

        public bool UpdateInstrumentList(IList<string> instruments)
        {
            // Copying leaves the caller's list unsorted and unshared, and sorting makes order
            // irrelevant: given ["B","A"] while holding ["A","B"], the lists match and false is
            // returned.
            var newList = new List<string>(instruments);
            newList.Sort();
            if (ArrayUtil.ListEquals(this._instruments, newList))
                return false;
            this._instruments = newList;
            return true;
        }

        public override bool Equals(object obj) => obj is FilterWatchListItem filterWatchListItem && 
            filterWatchListItem.FilterData.FilterId == FilterData.FilterId;

        /// <summary>
        /// Hashes the same FilterId that Equals compares, keeping the two consistent.
        /// </summary>
        public override int GetHashCode() => HashCodeUtility.hash(HashCodeUtility.SEED, FilterData.FilterId);

        private IFilterData _filterData;
        private IList<string> _instruments = new List<string>();
    }
}
