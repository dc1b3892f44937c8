// Stands in for the DevExpress grid: what a layout view shows.
using System.Drawing;

namespace DevExpress.XtraGrid.Views.Layout
{
    /// <summary>What a layout view shows and how it arranges its cards.</summary>
    public class LayoutViewOptionsView
    {
        /// <summary>Whether the field under the mouse is highlighted.</summary>
        public bool AllowHotTrackFields { get; set; } = true;

        /// <summary>Where the cards sit in the view.</summary>
        public ContentAlignment ContentAlignment { get; set; } = ContentAlignment.TopLeft;

        /// <summary>How the focused card is marked.</summary>
        public FocusRectStyle FocusRectStyle { get; set; }

        /// <summary>Whether cards show a caption.</summary>
        public bool ShowCardCaption { get; set; } = true;

        /// <summary>Whether the header panel shows.</summary>
        public bool ShowHeaderPanel { get; set; } = true;

        /// <summary>How the cards are arranged.</summary>
        public LayoutViewMode ViewMode { get; set; } = LayoutViewMode.MultiRow;
    }
}
