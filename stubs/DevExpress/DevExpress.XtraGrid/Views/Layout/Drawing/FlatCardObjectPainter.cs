// Stands in for the DevExpress grid: paints the background and flat border of a layout view card.
using DevExpress.XtraGrid.Views.Layout;

namespace DevExpress.Utils.Drawing
{
    /// <summary>Paints a card of a layout view in the flat style: its background, then a one pixel border in the card's border colour.</summary>
    public class FlatCardObjectPainter : GroupObjectPainter
    {
        /// <summary>Creates the painter of the cards of a view.</summary>
        public FlatCardObjectPainter(IPanelControlOwner owner, LayoutView view)
        {
            Owner = owner;
            View = view;
        }

        /// <summary>The owner of the panels painted.</summary>
        public IPanelControlOwner Owner { get; }

        /// <summary>The view whose cards are painted.</summary>
        public LayoutView View { get; }
    }
}
