// Stands in for the DevExpress library: a container panel painted with an appearance, and the scroll bar of the grids.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    /// <summary>A container panel: its background in the appearance's colours (a gradient when BackColor2 is set) and a border.</summary>
    public class PanelControl : BaseStyleControl, ISupportInitialize
    {
        /// <summary>Creates a panel.</summary>
        public PanelControl()
        {
            SetStyle(ControlStyles.ContainerControl, true);
            SetStyle(ControlStyles.Selectable, false);
        }

        /// <summary>Begins initialization by a designer: the panel's layout waits until <see cref="EndInit"/>.</summary>
        public void BeginInit()
        {
            SuspendLayout();
        }

        /// <summary>Ends initialization by a designer and lays the panel out.</summary>
        public void EndInit()
        {
            ResumeLayout(true);
        }

        /// <summary>The area inside the border, where child controls dock.</summary>
        public override Rectangle DisplayRectangle
        {
            get
            {
                Rectangle r = base.DisplayRectangle;
                int border = BorderStyle == DevExpress.XtraEditors.Controls.BorderStyles.NoBorder ? 0 : BorderStyle == DevExpress.XtraEditors.Controls.BorderStyles.Style3D ? 2 : 1;
                r.Inflate(-border, -border);
                return r;
            }
        }
    }

    /// <summary>A vertical scroll bar.</summary>
    public class VScrollBar : System.Windows.Forms.VScrollBar
    {
    }
}
