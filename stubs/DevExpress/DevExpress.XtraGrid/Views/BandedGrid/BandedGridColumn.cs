// Stands in for the DevExpress grid: a column of a banded grid view, shown under its owner band.
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    /// <summary>A column of a banded view; it shows under its <see cref="OwnerBand"/>, and not at all without one.</summary>
    public class BandedGridColumn : GridColumn
    {
        private GridBand _ownerBand;

        /// <summary>The band the column shows under; setting it moves the column to that band's columns.</summary>
        public GridBand OwnerBand
        {
            get => _ownerBand;
            set
            {
                if (_ownerBand == value)
                    return;
                _ownerBand?.Columns.RemoveCore(this);
                _ownerBand = value;
                _ownerBand?.Columns.AddCore(this);
                View?.LayoutChanged();
            }
        }

        /// <summary>Sets the owner band as the band's column collection does.</summary>
        internal void SetOwnerBandCore(GridBand band)
        {
            _ownerBand = band;
            View?.LayoutChanged();
        }
    }
}
