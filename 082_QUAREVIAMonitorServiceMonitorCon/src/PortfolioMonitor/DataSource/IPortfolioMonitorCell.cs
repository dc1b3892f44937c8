/*
 * Display contract for a portfolio monitor cell: colors, text and clipboard text, drawing flags,
 * current and original cell state, shape images for given bounds, tooltip data and an identity
 * object. Cells are comparable, so they can be ordered.
 */
using QUAREVIA.Monitor.Domain.Data;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource
{
    public interface IPortfolioMonitorCell : IComparable, IMonitorCell
    {
        Color BackgroundColor { get; }

        Color TextColor { get; }

        string Text { get; }

        string ClipboardText { get; }

        bool ToFillBackground { get; }

        bool ToDrawText { get; }

        bool ToDrawShape { get; }

        bool ToDrawModificationMarker { get; }

        bool ToDrawAsterisk { get; }

        /// <summary>
        /// IsDirty is the only settable member of this interface.
        /// </summary>
        bool IsDirty { get; set; }

        bool IsEmpty { get; }

        bool IsTradeStatusHighlighted { get; }

        MonitorCellState CellState { get; }

        MonitorCellState OriginalCellState { get; }

        Image GetShape(Rectangle bounds, HorizontalAlignment alignment);

        Image GetShape(Rectangle bounds, HorizontalAlignment alignment, Color shapeColor);

        View.ToolTip.ToolTipData GetToolTipData();

        object Identity { get; }
    }
}
