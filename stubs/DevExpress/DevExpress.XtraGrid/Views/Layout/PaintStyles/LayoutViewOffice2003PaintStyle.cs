// Stands in for the DevExpress grid: the Office2003 paint style of a layout view.
using DevExpress.LookAndFeel;

namespace DevExpress.XtraGrid.Views.Layout.PaintStyles
{
    /// <summary>The Office2003 paint style of a layout view; it draws cards as framed panels.</summary>
    public class LayoutViewOffice2003PaintStyle : LayoutViewPaintStyle
    {
        /// <summary>Creates the paint style of a view.</summary>
        public LayoutViewOffice2003PaintStyle(ISupportLookAndFeel owner, LayoutView view)
            : base(owner, view)
        {
        }

        /// <inheritdoc />
        internal override LookAndFeelStyle Style => LookAndFeelStyle.Office2003;
    }
}
