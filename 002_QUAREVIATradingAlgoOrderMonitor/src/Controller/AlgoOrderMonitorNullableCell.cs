/*
 * Cell for optional value-type order fields; cells whose output has no value still sort, and are
 * ranked against cells that have one.
 */
using System;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain.Exception;
using QUAREVIA.Trading.AlgoOrderMonitor.ModelContract;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Controller
{
    internal sealed class AlgoOrderMonitorNullableCell<T> : AlgoOrderMonitorCellBase<T?>
        where T : struct, IComparable<T>
    {
        public AlgoOrderMonitorNullableCell(IOrderValueOutput<T?> output, AlgoOrderMonitorRow row,
            AlgoOrderMonitorColumn column, AlgoOrderMonitorCellComparisonManager cellComparisonManager)
            : base(output, row, column, cellComparisonManager)
        {
        }

        public override int Compare(AlgoOrderMonitorCellBase<T?> other)
        {
            var otherGenericType = ExceptionUtility.Cast<AlgoOrderMonitorCellBase<T?>, AlgoOrderMonitorNullableCell<T>>(other);

            // Nullable.Compare ranks a missing value below any present one and treats two missing
            // values as equal; for example, null against 3 gives a negative result, so empty cells
            // gather at one end.
            return Nullable.Compare(GetValue(), otherGenericType.GetValue());
        }
    }
}
