// Stands in for the DevExpress grid: the layout control part of a layout view, which holds its paint styles.
using System.Collections.Generic;
using DevExpress.LookAndFeel;
using DevExpress.XtraGrid.Views.Layout.PaintStyles;
using DevExpress.XtraLayout;

namespace DevExpress.XtraGrid.Views.Layout.Drawing
{
    /// <summary>
    /// The layout control part of a layout view: it holds the paint styles, filled by
    /// <see cref="InitializePaintStyles"/>, and picks the one that serves the owner's look and
    /// feel; of several serving the same style, the last added wins.
    /// </summary>
    public class LayoutViewLayoutControlImplementor
    {
        /// <summary>The owner of the layout: the view.</summary>
        protected ILayoutControlOwner owner;

        /// <summary>Creates the part for an owner.</summary>
        public LayoutViewLayoutControlImplementor(ILayoutControlOwner owner)
        {
            this.owner = owner;
        }

        /// <summary>The view laid out.</summary>
        protected LayoutView View => owner as LayoutView;

        /// <summary>The paint styles.</summary>
        protected List<LayoutViewPaintStyle> PaintStyles { get; } = new List<LayoutViewPaintStyle>();

        /// <summary>Fills the paint styles with the standard ones.</summary>
        protected virtual void InitializePaintStyles()
        {
            ISupportLookAndFeel lookAndFeel = owner.GetISupportLookAndFeel();
            if (lookAndFeel == null)
                return;
            PaintStyles.Add(new LayoutViewSkinPaintStyle(lookAndFeel, View));
            PaintStyles.Add(new LayoutViewWindowsXPPaintStyle(lookAndFeel, View));
            PaintStyles.Add(new LayoutViewMixedXPPaintStyle(lookAndFeel, View));
            PaintStyles.Add(new LayoutViewOffice2003PaintStyle(lookAndFeel, View));
            PaintStyles.Add(new LayoutViewStyle3DPaintStyle(lookAndFeel, View));
            PaintStyles.Add(new LayoutViewUltraFlatPaintStyle(lookAndFeel, View));
            PaintStyles.Add(new LayoutViewFlatPaintStyle(lookAndFeel, View));
        }

        /// <summary>Fills the paint styles once.</summary>
        internal void Initialize()
        {
            PaintStyles.Clear();
            InitializePaintStyles();
        }

        /// <summary>The paint style serving the owner's look and feel, else the last one, or null without any.</summary>
        internal LayoutViewPaintStyle GetActivePaintStyle()
        {
            UserLookAndFeel lookAndFeel = owner.GetISupportLookAndFeel()?.LookAndFeel;
            LookAndFeelStyle style = lookAndFeel == null ? LookAndFeelStyle.Flat
                : lookAndFeel.UseWindowsXPTheme ? LookAndFeelStyle.WindowsXP : lookAndFeel.Style;
            for (int i = PaintStyles.Count - 1; i >= 0; i--)
            {
                if (PaintStyles[i].Style == style)
                    return PaintStyles[i];
            }
            return PaintStyles.Count > 0 ? PaintStyles[PaintStyles.Count - 1] : null;
        }
    }
}
