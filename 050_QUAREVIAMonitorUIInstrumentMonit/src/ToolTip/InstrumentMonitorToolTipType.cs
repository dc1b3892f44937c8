/*
 * Defines six tooltip kinds, numbered explicitly from 0 to 5.
 */
#region using directives


#endregion

namespace QUAREVIA.Monitor.UI.InstrumentMonitor.ToolTip
{
    #region internal enum InstrumentMonitorToolTipType

    internal enum InstrumentMonitorToolTipType
    {
        /// <summary>
        /// As the zero value, Empty is the default for uninitialized fields of this type.
        /// </summary>
        Empty = 0,
        Column = 1,
        CollapsedRow = 2,
        ExpandedRow = 3,
        Cell = 4,
        EmptyCell = 5
    }

    #endregion
}
