// Stands in for the DevExpress grid: the options of a layout view showing several cards.
namespace DevExpress.XtraGrid.Views.Layout
{
    /// <summary>Whether cards stretch to the view and which scroll bar a multi-record layout view uses.</summary>
    public class LayoutViewOptionsMultiRecordMode
    {
        /// <summary>Which scroll bar the multi-row mode uses.</summary>
        public ScrollBarOrientation MultiRowScrollBarOrientation { get; set; }

        /// <summary>Whether cards are as high as the view.</summary>
        public bool StretchCardToViewHeight { get; set; }

        /// <summary>Whether cards are as wide as the view.</summary>
        public bool StretchCardToViewWidth { get; set; }
    }
}
