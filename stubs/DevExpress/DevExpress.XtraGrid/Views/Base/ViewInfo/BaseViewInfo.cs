// Stands in for the DevExpress grid: the base of the layouts of the views.
using System.Drawing;

namespace DevExpress.XtraGrid.Views.Base.ViewInfo
{
    /// <summary>The layout of a view in its bounds; the view lays it out again before painting when it is not ready.</summary>
    public abstract class BaseViewInfo
    {
        /// <summary>A point that stands for no point.</summary>
        public static readonly Point EmptyPoint = new Point(-10000, -10000);

        /// <summary>Creates the layout of a view.</summary>
        protected BaseViewInfo(BaseView view)
        {
            View = view;
        }

        /// <summary>The view laid out.</summary>
        public BaseView View { get; }

        /// <summary>The grid of the view.</summary>
        public GridControl GridControl => View?.GridControl;

        /// <summary>The painter of the view.</summary>
        protected BaseViewPainter Painter => View?.Painter;

        /// <summary>Whether the layout is up to date.</summary>
        public bool IsReady { get; protected internal set; }

        /// <summary>The bounds laid out.</summary>
        public Rectangle Bounds { get; protected set; }

        /// <summary>Lays the view out in its bounds.</summary>
        public virtual void Calc(Graphics g, Rectangle bounds)
        {
            Bounds = bounds;
            IsReady = true;
        }
    }
}
