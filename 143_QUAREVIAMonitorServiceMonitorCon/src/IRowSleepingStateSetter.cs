/*
 * Wakes the rows at the given indices from the sleeping state.
 */
using System.Collections.Generic;

namespace QUAREVIA.Monitor.Service.MonitorController
{
    internal interface IRowSleepingStateSetter
    {
        void AwakeRows(IEnumerable<int> rowIndices);
    }
}
