// Stands in for the DevExpress grid: a paint style of a layout view, which makes the painter of card borders.
using DevExpress.LookAndFeel;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraGrid.Views.Layout.PaintStyles
{
    /// <summary>A paint style of a layout view: the look and feel style it serves and the painter of card borders.</summary>
    public abstract class LayoutViewPaintStyle
    {
        /// <summary>Creates the paint style of a view.</summary>
        protected LayoutViewPaintStyle(ISupportLookAndFeel owner, LayoutView view)
        {
            Owner = owner;
            View = view;
        }

        /// <summary>The object whose look and feel the style serves.</summary>
        public ISupportLookAndFeel Owner { get; }

        /// <summary>The view painted.</summary>
        public LayoutView View { get; }

        /// <summary>The look and feel style this paint style serves.</summary>
        internal abstract LookAndFeelStyle Style { get; }

        /// <summary>Makes the painter of card borders.</summary>
        public virtual GroupObjectPainter CreateCardBorderPainter(IPanelControlOwner owner, LayoutView view)
        {
            return new GroupObjectPainter();
        }
    }
}
