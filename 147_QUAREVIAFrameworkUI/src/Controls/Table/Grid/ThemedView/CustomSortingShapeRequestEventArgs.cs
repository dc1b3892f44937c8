using System;
using System.Drawing;
using DevExpress.Data;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView
{
    /// <summary>
    /// Asks for the image drawn as the sort direction of a band header. A handler that gives
    /// <see cref="SortingShapeImage"/> sets <see cref="Handled"/>; otherwise the view draws its triangle.
    /// </summary>
    public class CustomSortingShapeRequestEventArgs : EventArgs
    {
        /// <summary>Creates the request for <paramref name="band"/> sorted in <paramref name="sortOrder"/>, drawn in <paramref name="sortingShapeColor"/>.</summary>
        public CustomSortingShapeRequestEventArgs(GridBand band, ColumnSortOrder sortOrder, Color sortingShapeColor)
        {
            Band = band;
            SortOrder = sortOrder;
            SortingShapeColor = sortingShapeColor;
        }

        /// <summary>The band whose header shows the shape.</summary>
        public GridBand Band { get; }

        /// <summary>The direction the rows are sorted in.</summary>
        public ColumnSortOrder SortOrder { get; }

        /// <summary>The colour the shape is drawn in.</summary>
        public Color SortingShapeColor { get; }

        /// <summary>The image to draw instead of the default shape.</summary>
        public Image SortingShapeImage { get; set; }

        /// <summary>Whether a handler has given the image.</summary>
        public bool Handled { get; set; }
    }
}
