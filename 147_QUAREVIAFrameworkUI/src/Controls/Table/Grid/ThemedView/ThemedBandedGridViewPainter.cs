using DevExpress.XtraGrid.Views.BandedGrid.Drawing;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView
{
    /// <summary>Paints a <see cref="ThemedBandedGridViewBase"/>.</summary>
    public class ThemedBandedGridViewPainter : BandedGridPainter
    {
        /// <summary>Creates the painter of <paramref name="view"/>.</summary>
        public ThemedBandedGridViewPainter(ThemedBandedGridViewBase view)
            : base(view)
        {
        }
    }
}
