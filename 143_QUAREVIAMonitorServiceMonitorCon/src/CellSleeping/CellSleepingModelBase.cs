/*
 * Base for models that split a monitor's row or column indices into those matching a set of
 * CellGroupStateFlags and those that don't. Subclasses supply the per-index test and pass it to
 * FilterItems, which builds the CellStateFilterResult. Controllers feed these splits to the state
 * setter to choose which cells to wake and which to queue for sleep.
 */
#region

using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorControllerContract;

#endregion

namespace QUAREVIA.Monitor.Service.MonitorController.CellSleeping{
    internal abstract class CellSleepingModelBase<T> : ICellSleepingModel where T : class, IMonitorControl{
        #region delegates

        /// <summary>
        /// Per-index test: returns true when the row or column at itemIndex meets stateFlags.
        /// </summary>
        protected delegate bool FilterItemMatchDelegate(CellGroupStateFlags stateFlags, int itemIndex);

        #endregion

        #region fields

        private readonly T _control;

        #endregion

        #region Constructors

        public CellSleepingModelBase(T control){
            _control = control.EnsureArgumentNotNull("control");
        }

        #endregion

        #region Properties

        protected T Control => _control;

        #endregion

        #region ICellSleepingModel Members

        public abstract CellStateFilterResult FilterColumns(CellGroupStateFlags stateFlags);

        public abstract CellStateFilterResult FilterRows(CellGroupStateFlags stateFlags);

        public abstract CellStateFilterResult FilterColumns(CellGroupStateFlags stateFlags,
            IEnumerable<int> columns);

        public abstract CellStateFilterResult FilterRows(CellGroupStateFlags stateFlags,
            IEnumerable<int> rows);

        #endregion

        #region Methods

        /// <summary>
        /// Enumerates items once and calls the test once per index, keeping input order; each index
        /// lands in exactly one list and duplicates are kept. Example: items 0, 1, 2 with a test
        /// true only for 1 give matched [1] and unmatched [0, 2]; empty input gives two empty
        /// lists.
        /// </summary>
        protected static CellStateFilterResult FilterItems(FilterItemMatchDelegate doesItemMatchFilter, IEnumerable<int> items,
            CellGroupStateFlags stateFlags){
            List<int> matchedItems = new List<int>();
            List<int> unmatchedItems = new List<int>();
            foreach (int itemIndex in items){
                var match = doesItemMatchFilter(stateFlags, itemIndex);
                if (match){
                    matchedItems.Add(itemIndex);
                } else {
                    unmatchedItems.Add(itemIndex);
                }
            }

            return new CellStateFilterResult(matchedItems, unmatchedItems);
        }

        #endregion
    }
}
