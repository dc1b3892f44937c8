/*
 * Bit flags recording how a group of cells, such as a row or a column, is used at the moment. The
 * composite members combine related single bits so that callers can test several uses at once.
 */
using System;
using QUAREVIA.Monitor.Service.MonitorControllerContract;

namespace QUAREVIA.Monitor.Service.MonitorController.CellSleeping
{
    [Flags]
    internal enum CellGroupStateFlags
    {
        None = 0,
        Visible = 1,
        UsedToDrawHeader = 1 << 1,
        UsedInTooltipOfHeader = 1 << 2,
        /// <summary>
        /// This member takes bit 10 (value 1024), which is the highest single bit, even though it
        /// is declared before bits 3 to 9.
        /// </summary>
        IsUsedForCalculations = 1 << 10,
        SourceForSorting = 1 << 3,
        SourceForFiltering = 1 << 4,
        AffectedBySorting = 1 << 5,
        AffectedByActiveFilter = 1 << 6,
        UsedToDrawCollapsedCellGroup = 1 << 7,
        UsedInTooltipOfCollapsedCellGroup = 1 << 8,
        UsedInTooltipOfHeaderOfCollapsedCellGroup = 1 << 9,
        SourceForDynamicActivities = SourceForSorting | SourceForFiltering | IsUsedForCalculations,
        UsedByHeader = UsedToDrawHeader | UsedInTooltipOfHeader, 
        UsedByCollapsedCellGroup = UsedToDrawCollapsedCellGroup | UsedInTooltipOfCollapsedCellGroup | UsedInTooltipOfHeaderOfCollapsedCellGroup,
        AffectedByDynamicActivities = AffectedBySorting | AffectedByActiveFilter,
        /// <summary>
        /// 2047 is 2^11 − 1, so it sets bits 0 through 10 and covers every single flag above,
        /// including IsUsedForCalculations at bit 10.
        /// </summary>
        All = 2047
    }
}
