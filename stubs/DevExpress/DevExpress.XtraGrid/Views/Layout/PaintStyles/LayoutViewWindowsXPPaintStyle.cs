// Stands in for the DevExpress grid: the WindowsXP paint style of a layout view.
using DevExpress.LookAndFeel;

namespace DevExpress.XtraGrid.Views.Layout.PaintStyles
{
    /// <summary>The WindowsXP paint style of a layout view; it draws cards as framed panels.</summary>
    public class LayoutViewWindowsXPPaintStyle : LayoutViewPaintStyle
    {
        /// <summary>Creates the paint style of a view.</summary>
        public LayoutViewWindowsXPPaintStyle(ISupportLookAndFeel owner, LayoutView view)
            : base(owner, view)
        {
        }

        /// <inheritdoc />
        internal override LookAndFeelStyle Style => LookAndFeelStyle.WindowsXP;
    }
}
