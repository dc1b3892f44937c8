// Stand-in for Syncfusion.Windows.Forms.Grid.GridSelectionChangedEventArgs (Syncfusion.Grid.Windows):
// the selection of a grid changed.

using System;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Data of GridDataBoundGrid.SelectionChanged.
    /// </summary>
    public class GridSelectionChangedEventArgs : EventArgs
    {
        internal GridSelectionChangedEventArgs(GridRangeInfo range, GridSelectionReason reason)
        {
            Range = range;
            Reason = reason;
        }

        /// <summary>
        /// The range that was selected.
        /// </summary>
        public GridRangeInfo Range { get; private set; }

        public GridSelectionReason Reason { get; private set; }
    }
}
