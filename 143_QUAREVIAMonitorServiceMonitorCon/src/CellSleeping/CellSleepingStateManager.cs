/*
 * Keeps a map of subscribed cells waiting to sleep, each with the UTC time it was queued, and
 * unsubscribes them through ICellSleepingSource once the sleeping timeout has passed or on an
 * explicit Sleep. A request to sleep never unsubscribes at once, it only queues the cell. A
 * request to wake removes a queued cell from the map, since it is still subscribed, and subscribes
 * the cell only when it was neither queued nor subscribed. Row, column and cell requests all
 * expand to a grid of cells through the source. A timeout of zero turns delayed sleeping off and
 * empties the queue.
 */
#region

using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorControllerContract;

#endregion

namespace QUAREVIA.Monitor.Service.MonitorController.CellSleeping{
    internal sealed class CellSleepingStateManager : ICellSleepingStateSetter{
        #region Constants and Fields

        /// <summary>
        /// Seconds a queued cell waits before SleepIfTimeoutExceeded unsubscribes it; zero means
        /// nothing is queued at all.
        /// </summary>
        private int _timeoutInSeconds;
        private readonly ICellSleepingSource _cellSleepingSource;

        /// <summary>
        /// Should contain cells that should be asleep sometime in future
        /// </summary>
        private readonly Dictionary<ISubscribable, DateTime> _cellsPendingToSleep = new Dictionary<ISubscribable, DateTime>();

        #endregion

        #region Constructors

        public CellSleepingStateManager(ICellSleepingSource cellSleepingSource){
            _cellSleepingSource = cellSleepingSource.EnsureArgumentNotNull("cellSleepingSource");
        }

        #endregion

        #region Properties

        /// <summary>
        /// Determines if we have any cell that will sleep in future
        /// </summary>
        public bool ContainsCellsPendingToSleep => _cellsPendingToSleep.Count > 0;

        #endregion

        #region ICellSleepingStateSetter Members


        /// <summary>
        /// Applies the state to every row the source reports, across the given columns.
        /// </summary>
        public void SetSleepingStateInColumns(IEnumerable<int> columnIndices, bool isAsleep){
            IEnumerable<int> rowsIndices = _cellSleepingSource.GetRowsIndices();
            updateCellSleepingState(rowsIndices, columnIndices, isAsleep);
        }

        /// <summary>
        /// Applies the state to every column the source reports, across the given rows.
        /// </summary>
        public void SetSleepingStateInRows(IEnumerable<int> rowIndices, bool isAsleep){
            IEnumerable<int> columnsIndices = _cellSleepingSource.GetColumnsIndices();
            updateCellSleepingState(rowIndices, columnsIndices, isAsleep);
        }

        public void SetSleepingStateInCells(IEnumerable<int> rowIndices, IEnumerable<int> columnIndices, bool isAsleep){
            updateCellSleepingState(rowIndices, columnIndices, isAsleep);
        }

        /// <summary>
        /// Sleep if timeout for cell was exceeded
        /// </summary>
        public void SleepIfTimeoutExceeded(){
            Log.Debug("[CellSleepingStateManager.SleepIfTimeoutExceeded] started.");
            
            // Expired cells are gathered into a list first because removing dictionary entries
            // while enumerating the dictionary would throw.
            List<ISubscribable> cellsToSleep = new List<ISubscribable>();
            DateTime now = DateTime.UtcNow;
            foreach (KeyValuePair<ISubscribable, DateTime> keyToValue in _cellsPendingToSleep){
                // The absolute difference is compared, so a clock moving backwards also counts as
                // elapsed time. Example: timeout 30 and a cell queued 31 seconds ago gives 31 >=
                // 30, so it sleeps; one queued 29 seconds ago stays pending.
                if (Math.Abs((now - keyToValue.Value).TotalSeconds) >= _timeoutInSeconds){
                    cellsToSleep.Add(keyToValue.Key);
                }
            }

            sleepCells(cellsToSleep);
            
            Log.Debug("[CellSleepingStateManager.SleepIfTimeoutExceeded] finished.");
        }

        /// <summary>
        /// Sleep all cells from pending to sleep cells list
        /// </summary>
        public void Sleep(){
            Log.Debug("[CellSleepingStateManager.Sleep] started.");

            // Copies the keys because sleepCells removes entries from the same dictionary.
            List<ISubscribable> cellsToSleep = new List<ISubscribable>(_cellsPendingToSleep.Keys);
            sleepCells(cellsToSleep);

            Log.Debug("[CellSleepingStateManager.Sleep] finished.");
        }

        /// <summary>
        /// Negative values fail the argument check; zero empties the queue so queued cells simply
        /// stay subscribed.
        /// </summary>
        public void SetSleepingTimeout(int timeoutInSeconds){
            QUAREVIAUtils.VerifyArgument(timeoutInSeconds >= 0, "timeoutInSeconds");
            _timeoutInSeconds = timeoutInSeconds;
            if (_timeoutInSeconds == 0){
                _cellsPendingToSleep.Clear();
            }
        }

        /// <summary>
        /// Removing a cell that is not queued does nothing.
        /// </summary>
        public void Remove(ISubscribable cell){
            _cellsPendingToSleep.Remove(cell);
        }

        /// <summary>
        /// The new cell inherits the old cell's queue time, so its delay is not restarted; nothing
        /// happens if the old cell is not queued, and newCell must not already be queued or
        /// Dictionary.Add throws.
        /// </summary>
        public void ReplaceCell(ISubscribable oldCell, ISubscribable newCell){
            DateTime timeOfOldCellToSleep;
            if (_cellsPendingToSleep.TryGetValue(oldCell, out timeOfOldCellToSleep)){
                _cellsPendingToSleep.Remove(oldCell);
                _cellsPendingToSleep.Add(newCell, timeOfOldCellToSleep);
            }
        }

        #endregion

        /// <summary>
        /// Cells are unsubscribed through the source before being dropped from the queue; an empty
        /// batch skips both the call and the log.
        /// </summary>
        private void sleepCells(ICollection<ISubscribable> cells){
            if (cells.Count == 0){
                return;
            }

            _cellSleepingSource.UnsubscribeCells(cells);

            foreach (ISubscribable cell in cells){
                _cellsPendingToSleep.Remove(cell);
            }

            logSleepingCells();
        }

        #region Methods

        private void updateCellSleepingState(IEnumerable<int> rowsIndices, IEnumerable<int> columnsIndices,
            bool isAsleep){
            // The state applies to every pair of the given rows and columns.
            IList<ISubscribable> itemsToChange = getCells(rowsIndices, columnsIndices);
            if (isAsleep){
                prepareCellsToSleep(itemsToChange);
            } else{
                awakeCells(itemsToChange);
            }
        }

        /// <summary>
        /// Builds the cross product row by row; 2 rows and 3 columns give 6 cells, and repeated
        /// indices give repeated cells.
        /// </summary>
        private IList<ISubscribable> getCells(IEnumerable<int> rowsIndices, IEnumerable<int> columnsIndices){
            List<ISubscribable> result = new List<ISubscribable>();
            foreach (int rowIndex in rowsIndices){
                foreach (int columnIndex in columnsIndices){
                    result.Add(_cellSleepingSource.GetCell(rowIndex, columnIndex));
                }
            }

            return result;
        }

        private void awakeCells(ICollection<ISubscribable> cells){
            ICollection<ISubscribable> notYetSubscribedCells = new List<ISubscribable>(cells.Count);
            bool loggingIsNeeded = false;
            foreach (ISubscribable cell in cells){
                // trying to remove cell from pending list
                // notice that we shouldn't sunbscribe if cell was pending since
                // it is still subscribed
                if (!_cellsPendingToSleep.Remove(cell) && !cell.IsSubscribed){
                    notYetSubscribedCells.Add(cell);
                    loggingIsNeeded = true;
                }
            }

            // The source is called even when the list is empty; the cell count is logged only when
            // some cell was subscribed.
            _cellSleepingSource.SubscribeCells(notYetSubscribedCells);
            if (loggingIsNeeded){
                logSleepingCells();
            }
        }

        private void prepareCellsToSleep(ICollection<ISubscribable> cells){
            DateTime now = DateTime.UtcNow;
            foreach (ISubscribable cell in cells){
                // Only subscribed cells are queued, and a cell already queued keeps its first
                // time, so repeated refreshes do not push its sleep further away.
                if (_timeoutInSeconds > 0 && cell.IsSubscribed && !_cellsPendingToSleep.ContainsKey(cell)){
                    _cellsPendingToSleep.Add(cell, now);
                }
            }
        }

        /// <summary>
        /// Visits every cell the source reports on each call and counts the unsubscribed ones as
        /// sleeping.
        /// </summary>
        private void logSleepingCells(){
            int totalCellsCount = 0;
            int cellsSleepCount = 0;
            foreach (int rowIndex in _cellSleepingSource.GetRowsIndices()) {
                foreach (int columnIndex in _cellSleepingSource.GetColumnsIndices()){
                    if (!_cellSleepingSource.GetCell(rowIndex, columnIndex).IsSubscribed){
                        cellsSleepCount += 1;
                    }
                    totalCellsCount += 1;
                }
            }

            Log.Info("[CellSleepingStateManager.logSleepingCells] Cell count: Total={0} Sleep={1}",
                totalCellsCount,
                cellsSleepCount);
        }

        #endregion
    }
}
