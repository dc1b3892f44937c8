// Stands in for the DevExpress grid: what lies at a point of a layout view.
using System.Drawing;

namespace DevExpress.XtraGrid.Views.Layout.ViewInfo
{
    /// <summary>What lies at a point of a layout view: the card, the field and whether on the field's value.</summary>
    public class LayoutViewHitInfo
    {
        /// <summary>The point tested.</summary>
        public Point HitPoint { get; internal set; }

        /// <summary>The card's row handle, or <see cref="GridControl.InvalidRowHandle"/>.</summary>
        public int RowHandle { get; internal set; } = GridControl.InvalidRowHandle;

        /// <summary>The field's column, or null.</summary>
        public LayoutViewColumn Column { get; internal set; }

        /// <summary>Whether the point is on a card.</summary>
        public bool InCard { get; internal set; }

        /// <summary>Whether the point is on a field.</summary>
        public bool InField { get; internal set; }

        /// <summary>Whether the point is on a field's value.</summary>
        public bool InFieldValue { get; internal set; }
    }
}
