// Stands in for the DevExpress library: mouse event data that a handler can mark as handled.
using System.Windows.Forms;

namespace DevExpress.Utils
{
    /// <summary>Mouse event data that the controls raise; a handler sets <see cref="Handled"/> to stop the control's own handling.</summary>
    public class DXMouseEventArgs : MouseEventArgs
    {
        /// <summary>Creates the data of one mouse event.</summary>
        public DXMouseEventArgs(MouseButtons buttons, int clicks, int x, int y, int delta)
            : base(buttons, clicks, x, y, delta)
        {
        }

        /// <summary>Whether a handler dealt with the event.</summary>
        public bool Handled { get; set; }

        /// <summary>Wraps plain mouse event data.</summary>
        internal static DXMouseEventArgs GetMouseArgs(MouseEventArgs e)
        {
            return e as DXMouseEventArgs ?? new DXMouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta);
        }
    }
}
