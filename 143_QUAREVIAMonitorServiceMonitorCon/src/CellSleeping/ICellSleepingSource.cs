/*
 * Exposes the row and column indices of a grid and the ISubscribable cell at a row/column pair,
 * and subscribes or unsubscribes batches of those cells.
 */
using System.Collections.Generic;
using QUAREVIA.Monitor.Service.MonitorControllerContract;

namespace QUAREVIA.Monitor.Service.MonitorController.CellSleeping
{
    internal interface ICellSleepingSource
    {
        IEnumerable<int> GetRowsIndices();
        IEnumerable<int> GetColumnsIndices();
        ISubscribable GetCell(int rowIndex, int columnIndex);
        void SubscribeCells(ICollection<ISubscribable> cells);
        void UnsubscribeCells(ICollection<ISubscribable> cells);
    }
}
