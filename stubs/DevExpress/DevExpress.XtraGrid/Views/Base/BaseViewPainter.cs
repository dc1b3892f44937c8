// Stands in for the DevExpress grid: the base of the painters that draw a view from its layout.
using DevExpress.XtraGrid.Drawing;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>Draws a view from its laid out view info; the view's kind makes it.</summary>
    public class BaseViewPainter
    {
        /// <summary>Creates the painter of a view.</summary>
        public BaseViewPainter(BaseView view)
        {
            View = view;
        }

        /// <summary>The view painted.</summary>
        public BaseView View { get; }

        /// <summary>Measures and draws the texts of the view.</summary>
        public DevExpress.Utils.Paint.XPaint Paint => DevExpress.Utils.Paint.XPaint.Graphics;

        /// <summary>Draws the whole view.</summary>
        public virtual void Draw(ViewDrawArgs e)
        {
        }
    }
}
