using System;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid
{
    /// <summary>
    /// A dragged cell over a target (while dragging) or dropped on it. While validating, a handler
    /// says whether the cell may be dropped there (<see cref="CanDrop"/>) and which cell the view
    /// marks as the target (<see cref="TargetCell"/>; null marks none).
    /// </summary>
    public class DragDropCellEventArgs : EventArgs
    {
        /// <summary>Creates the arguments for <paramref name="sourceCell"/> over <paramref name="targetHitInfo"/>.</summary>
        public DragDropCellEventArgs(GridCell sourceCell, GridHitInfo targetHitInfo)
        {
            SourceCell = sourceCell;
            TargetHitInfo = targetHitInfo;
            if (targetHitInfo != null && targetHitInfo.InRowCell)
            {
                TargetCell = new GridCell(targetHitInfo.RowHandle, targetHitInfo.Column);
            }
        }

        /// <summary>The cell dragged.</summary>
        public GridCell SourceCell { get; }

        /// <summary>What lies under the mouse.</summary>
        public GridHitInfo TargetHitInfo { get; }

        /// <summary>The cell the view marks as the drop target; the cell under the mouse until a handler changes it.</summary>
        public GridCell TargetCell { get; set; }

        /// <summary>Whether the cell may be dropped here.</summary>
        public bool CanDrop { get; set; }
    }
}
