using DevExpress.XtraGrid.Views.BandedGrid.Handler;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView
{
    /// <summary>Handles the mouse and keyboard input of a <see cref="ThemedBandedGridViewBase"/>.</summary>
    public class ThemedBandedGridHandler : BandedGridHandler
    {
        /// <summary>Creates the handler of <paramref name="view"/>.</summary>
        public ThemedBandedGridHandler(ThemedBandedGridViewBase view)
            : base(view)
        {
        }
    }
}
