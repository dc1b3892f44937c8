/*
 * Grid handler that gives its themed banded view a CustomDragManager in place of the default drag
 * manager.
 */
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using DevExpress.XtraGrid.Dragging;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.CustomPaint
{
    internal sealed class CustomGridHandler : ThemedBandedGridHandler
    {
        public CustomGridHandler(ThemedBandedGridView gridView)
            : base(gridView)
        {
        }

        protected override GridDragManager CreateDragManager()
        {
            return new CustomDragManager(View);
        }
    }
}
