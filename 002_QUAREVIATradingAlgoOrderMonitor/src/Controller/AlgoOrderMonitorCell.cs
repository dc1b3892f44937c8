/*
 * Orders cells that hold a comparable value by comparing their current output values, and only
 * against another cell of this same class.
 */
using System;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain.Exception;
using QUAREVIA.Trading.AlgoOrderMonitor.ModelContract;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Controller
{
    internal sealed class AlgoOrderMonitorCell<T> : AlgoOrderMonitorCellBase<T>
        where T : IComparable<T>
    {
        public AlgoOrderMonitorCell(IOrderValueOutput<T> output, AlgoOrderMonitorRow row, AlgoOrderMonitorColumn column,
            AlgoOrderMonitorCellComparisonManager cellComparisonManager) : base(output, row, column, cellComparisonManager)
        {
        }

        public override int Compare(AlgoOrderMonitorCellBase<T> other)
        {
            // Cast throws AlgoOrderMonitorException when other is null or a different cell
            // subclass, so one column cannot mix this cell with enum or nullable cells.
            var otherGenericType = ExceptionUtility.Cast<AlgoOrderMonitorCellBase<T>, AlgoOrderMonitorCell<T>>(other);

            return GetValue().CompareTo(otherGenericType.GetValue());
        }
    }
}
