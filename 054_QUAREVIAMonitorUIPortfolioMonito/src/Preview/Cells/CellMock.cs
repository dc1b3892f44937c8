using System;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ToolTip;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Preview.Cells
{
    /// <summary>
    /// A sample cell of the preferences preview: it shows the text and colours the preview gives
    /// it and always has data. It draws no shape, marker, histogram or tooltip.
    /// </summary>
    internal class CellMock : IPortfolioMonitorCell
    {
        private static readonly MonitorCellState HasDataState = new MonitorCellState(MonitorCellStatus.HasData, string.Empty, string.Empty, string.Empty);

        private string _text = string.Empty;

        /// <summary>
        /// Gets or sets the text shown; null becomes empty.
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets the text colour; Color.Empty leaves the grid style's colour.
        /// </summary>
        public Color TextColor { get; set; }

        /// <summary>
        /// Gets or sets the background colour; Color.Empty leaves the grid style's background.
        /// </summary>
        public Color BackgroundColor { get; set; }

        public string ClipboardText
        {
            get { return _text; }
        }

        public bool ToFillBackground
        {
            get { return !BackgroundColor.IsEmpty; }
        }

        public bool ToDrawText
        {
            get { return true; }
        }

        public bool ToDrawShape
        {
            get { return false; }
        }

        public bool ToDrawModificationMarker
        {
            get { return false; }
        }

        public bool ToDrawAsterisk
        {
            get { return false; }
        }

        public bool IsDirty { get; set; }

        public bool IsEmpty
        {
            get { return _text.Length == 0; }
        }

        public bool IsTradeStatusHighlighted
        {
            get { return false; }
        }

        public MonitorCellState CellState
        {
            get { return HasDataState; }
        }

        public MonitorCellState OriginalCellState
        {
            get { return HasDataState; }
        }

        public object Identity
        {
            get { return this; }
        }

        public bool ToDrawHistogram
        {
            get { return false; }
        }

        /// <summary>
        /// Gets or sets the histogram value the visual parameters give the cell.
        /// </summary>
        public double? HistogramValue { get; set; }

        /// <summary>
        /// Gets or sets the heat map value the visual parameters give the cell.
        /// </summary>
        public double? HeatmapValue { get; set; }

        public Image GetShape(Rectangle bounds, HorizontalAlignment alignment)
        {
            return null;
        }

        public Image GetShape(Rectangle bounds, HorizontalAlignment alignment, Color shapeColor)
        {
            return null;
        }

        public ToolTipData GetToolTipData()
        {
            return null;
        }

        /// <summary>
        /// Sample cells sort by their text.
        /// </summary>
        public int CompareTo(object obj)
        {
            var other = obj as CellMock;
            return other == null ? 1 : string.CompareOrdinal(_text, other._text);
        }
    }
}
