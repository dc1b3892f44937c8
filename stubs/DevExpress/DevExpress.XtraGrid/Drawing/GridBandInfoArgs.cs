// Stands in for the DevExpress grid: the layout and paint data of a band header.
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Drawing
{
    /// <summary>A band header of a banded view's layout: its band, bounds, child band headers and column headers.</summary>
    public class GridBandInfoArgs : HeaderObjectInfoArgs
    {
        /// <summary>Creates the header of a band; null for the indicator.</summary>
        public GridBandInfoArgs(GridBand band)
        {
            Band = band;
        }

        /// <summary>The band.</summary>
        public GridBand Band { get; }

        /// <summary>What the header stands for.</summary>
        public GridColumnInfoType Type { get; set; }

        /// <summary>The side the band is fixed at.</summary>
        public FixedStyle Fixed => Band?.Fixed ?? FixedStyle.None;

        /// <summary>The headers of the child bands.</summary>
        public GridBandInfoCollection Children { get; } = new GridBandInfoCollection();

        /// <summary>Whether the band has shown child bands.</summary>
        public bool HasChildren => Children.Count > 0;

        /// <summary>The headers of the band's own columns.</summary>
        public GridColumnsInfo Columns { get; } = new GridColumnsInfo();
    }
}
