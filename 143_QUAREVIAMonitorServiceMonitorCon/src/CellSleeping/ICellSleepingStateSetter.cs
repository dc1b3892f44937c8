/*
 * Marks rows, columns or their cells asleep or awake, and reports whether cells are still pending
 * sleep. It also offers a timeout in seconds, with calls to sleep on demand or once that timeout
 * is exceeded.
 */
using System.Collections.Generic;

namespace QUAREVIA.Monitor.Service.MonitorController.CellSleeping
{
    internal interface ICellSleepingStateSetter
    {
        bool ContainsCellsPendingToSleep { get; }
        void SetSleepingStateInColumns(IEnumerable<int> columnIndices, bool isAsleep);
        void SetSleepingStateInRows(IEnumerable<int> rowIndices, bool isAsleep);
        void SetSleepingStateInCells(IEnumerable<int> rowIndices, IEnumerable<int> columnIndices, bool isAsleep);
        void SleepIfTimeoutExceeded();
        void Sleep();
        void SetSleepingTimeout(int timeoutInSeconds);
    }
}
