/*
 * Cell for enum-valued order fields, ordered by comparing the enum values of two cells of this
 * class in the same column.
 */
using System;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain.Exception;
using QUAREVIA.Trading.AlgoOrderMonitor.ModelContract;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Controller
{
    internal sealed class AlgoOrderMonitorEnumCell : AlgoOrderMonitorCellBase<Enum>
    {
        public AlgoOrderMonitorEnumCell(IOrderValueOutput<Enum> output, AlgoOrderMonitorRow row,
            AlgoOrderMonitorColumn column, AlgoOrderMonitorCellComparisonManager cellComparisonManager)
            : base(output, row, column, cellComparisonManager)
        {
        }

        public override int Compare(AlgoOrderMonitorCellBase<Enum> other)
        {
            // Cast throws AlgoOrderMonitorException if other is null or is not an enum cell.
            var otherGenericType = ExceptionUtility.Cast<AlgoOrderMonitorCellBase<Enum>, AlgoOrderMonitorEnumCell>(other);

            // Enum.CompareTo throws ArgumentException when the two values belong to different enum
            // types, so a column must hold one enum type.
            return GetValue().CompareTo(otherGenericType.GetValue());
        }
    }
}
