using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.CustomPaint
{
    /// <summary>
    /// Handled is stored on the cell itself, so the grid's painter sees it. The constructor clears
    /// any earlier value.
    /// </summary>
    public sealed class DrawCustomRowCellArgs : DrawRowCellArgs
    {
        internal DrawCustomRowCellArgs(GridCellInfo cell)
            : base(cell)
        {
            Handled = false;
        }

        /// <summary>
        /// Gets or sets the custom display text. 
        /// </summary>
        public string CustomDisplayText { get; set; }

        /// <summary>
        /// Returns true if CustomDisplayText is not null. 
        /// </summary>
        public bool UseCustomDisplayText
        {
            get { return (CustomDisplayText != null); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the event has been handled. 
        /// </summary>
        public bool Handled
        {
            get { return Cell.CustomDrawHandled; }
            set { Cell.CustomDrawHandled = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the background part was handled. 
        /// </summary>
        public bool IsBackgroundHandled { get; set; }
    }
}
