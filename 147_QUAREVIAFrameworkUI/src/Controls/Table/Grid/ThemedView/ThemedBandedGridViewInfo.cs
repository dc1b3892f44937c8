using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView
{
    /// <summary>The layout of a <see cref="ThemedBandedGridViewBase"/>.</summary>
    public class ThemedBandedGridViewInfo : BandedGridViewInfo
    {
        /// <summary>Creates the layout of <paramref name="view"/>.</summary>
        public ThemedBandedGridViewInfo(ThemedBandedGridViewBase view)
            : base(view)
        {
        }
    }
}
