// Stands in for the DevExpress grid: the columns shown under a band.
using System.Collections.ObjectModel;

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    /// <summary>The columns shown under a band, in the order they show there; adding a column makes the band its owner band.</summary>
    public class GridBandColumnCollection : Collection<BandedGridColumn>
    {
        private readonly GridBand _band;

        internal GridBandColumnCollection(GridBand band)
        {
            _band = band;
        }

        /// <summary>Adds a column the column's owner band setter hands over.</summary>
        internal void AddCore(BandedGridColumn column)
        {
            if (!Items.Contains(column))
                Items.Add(column);
            _band.OnColumnsChanged();
        }

        /// <summary>Removes a column the column's owner band setter takes away.</summary>
        internal void RemoveCore(BandedGridColumn column)
        {
            Items.Remove(column);
            _band.OnColumnsChanged();
        }

        /// <inheritdoc />
        protected override void InsertItem(int index, BandedGridColumn item)
        {
            if (item == null || Contains(item))
                return;
            item.OwnerBand?.Columns.RemoveCore(item);
            base.InsertItem(index, item);
            item.SetOwnerBandCore(_band);
            _band.OnColumnsChanged();
        }

        /// <inheritdoc />
        protected override void RemoveItem(int index)
        {
            BandedGridColumn column = this[index];
            base.RemoveItem(index);
            if (column.OwnerBand == _band)
                column.SetOwnerBandCore(null);
            _band.OnColumnsChanged();
        }

        /// <inheritdoc />
        protected override void ClearItems()
        {
            var columns = new BandedGridColumn[Count];
            CopyTo(columns, 0);
            base.ClearItems();
            foreach (BandedGridColumn column in columns)
            {
                if (column.OwnerBand == _band)
                    column.SetOwnerBandCore(null);
            }
            _band.OnColumnsChanged();
        }

        /// <inheritdoc />
        protected override void SetItem(int index, BandedGridColumn item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }
    }
}
