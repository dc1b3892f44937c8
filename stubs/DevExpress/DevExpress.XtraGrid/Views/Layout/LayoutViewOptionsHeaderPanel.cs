// Stands in for the DevExpress grid: the mode buttons of a layout view's header panel.
namespace DevExpress.XtraGrid.Views.Layout
{
    /// <summary>Which mode buttons a layout view's header panel offers; this stand-in shows no header panel.</summary>
    public class LayoutViewOptionsHeaderPanel
    {
        /// <summary>Whether the carousel mode button shows.</summary>
        public bool EnableCarouselModeButton { get; set; } = true;

        /// <summary>Whether the column mode button shows.</summary>
        public bool EnableColumnModeButton { get; set; } = true;

        /// <summary>Whether the multi-column mode button shows.</summary>
        public bool EnableMultiColumnModeButton { get; set; } = true;

        /// <summary>Whether the multi-row mode button shows.</summary>
        public bool EnableMultiRowModeButton { get; set; } = true;

        /// <summary>Whether the row mode button shows.</summary>
        public bool EnableRowModeButton { get; set; } = true;

        /// <summary>Whether the single record mode button shows.</summary>
        public bool EnableSingleModeButton { get; set; } = true;
    }
}
