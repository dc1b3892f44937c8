// Stands in for the DevExpress grid: a card shown by a layout view.
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraGrid.Views.Layout.ViewInfo;

namespace DevExpress.XtraGrid.Views.Layout
{
    /// <summary>A card shown by a laid out layout view: a row and where it is.</summary>
    public class LayoutViewCard
    {
        /// <summary>The row handle.</summary>
        public int RowHandle { get; internal set; }

        /// <summary>The top left corner in the grid.</summary>
        public Point Location { get; internal set; }

        /// <summary>The card in the grid.</summary>
        internal Rectangle Bounds { get; set; }

        /// <summary>The card's fields, laid out.</summary>
        internal List<LayoutViewCardField> Fields { get; } = new List<LayoutViewCardField>();
    }
}
