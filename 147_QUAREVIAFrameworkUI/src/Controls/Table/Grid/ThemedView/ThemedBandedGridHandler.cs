using System.Windows.Forms;
using DevExpress.XtraGrid.Views.BandedGrid.Handler;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView
{
    /// <summary>
    /// Handles the mouse and keyboard input of a <see cref="ThemedBandedGridViewBase"/>; a click of
    /// the mouse wheel focuses a cell only when the view allows it
    /// (<see cref="ThemedBandedGridViewBase.AllowFocusCellOnWheelClick"/>).
    /// </summary>
    public class ThemedBandedGridHandler : BandedGridHandler
    {
        /// <summary>Creates the handler of <paramref name="view"/>.</summary>
        public ThemedBandedGridHandler(ThemedBandedGridViewBase view)
            : base(view)
        {
        }

        /// <inheritdoc/>
        protected override bool OnMouseDown(MouseEventArgs ev)
        {
            var view = View as ThemedBandedGridViewBase;
            if (ev.Button == MouseButtons.Middle && view != null && !view.AllowFocusCellOnWheelClick)
            {
                return true;
            }
            return base.OnMouseDown(ev);
        }
    }
}
