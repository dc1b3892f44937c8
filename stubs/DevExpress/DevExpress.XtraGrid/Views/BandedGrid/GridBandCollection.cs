// Stands in for the DevExpress grid: the top bands of a banded grid view, or the child bands of a band.
using System.Collections.ObjectModel;
using System.Linq;

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    /// <summary>The top bands of a banded view, or the child bands of a band. A band is in one collection at a time.</summary>
    public class GridBandCollection : Collection<GridBand>
    {
        private readonly BandedGridView _view;

        internal GridBandCollection(BandedGridView view, GridBand ownerBand)
        {
            _view = view;
            OwnerBand = ownerBand;
        }

        /// <summary>The band whose children these are; null for the top bands.</summary>
        public GridBand OwnerBand { get; }

        /// <summary>The view of the bands.</summary>
        internal BandedGridView View => _view ?? OwnerBand?.View;

        /// <summary>The band of a name, or null.</summary>
        public GridBand this[string name] => this.FirstOrDefault(band => band.Name == name);

        /// <summary>The number of shown bands.</summary>
        public int VisibleBandCount => this.Count(band => band.Visible);

        /// <summary>Adds a new band.</summary>
        public GridBand Add()
        {
            var band = new GridBand();
            Add(band);
            return band;
        }

        /// <summary>Adds several bands.</summary>
        public void AddRange(GridBand[] bands)
        {
            foreach (GridBand band in bands)
                Add(band);
        }

        /// <summary>The shown band at a position among the shown bands, or null.</summary>
        public GridBand GetVisibleBand(int index)
        {
            return this.Where(band => band.Visible).ElementAtOrDefault(index);
        }

        /// <summary>Moves a band, from this or another collection, to a position in this collection.</summary>
        public void MoveTo(int newIndex, GridBand band)
        {
            if (band == null)
                return;
            View?.BeginUpdate();
            try
            {
                band.Collection?.Remove(band);
                Insert(System.Math.Max(0, System.Math.Min(newIndex, Count)), band);
            }
            finally
            {
                View?.EndUpdate();
            }
        }

        /// <inheritdoc />
        protected override void InsertItem(int index, GridBand item)
        {
            if (item == null || Contains(item))
                return;
            item.Collection?.Remove(item);
            base.InsertItem(index, item);
            item.Collection = this;
            item.ParentBand = OwnerBand;
            View?.OnColumnsChanged();
        }

        /// <inheritdoc />
        protected override void RemoveItem(int index)
        {
            GridBand band = this[index];
            BandedGridView view = View;
            base.RemoveItem(index);
            band.Collection = null;
            band.ParentBand = null;
            view?.OnColumnsChanged();
        }

        /// <inheritdoc />
        protected override void ClearItems()
        {
            BandedGridView view = View;
            foreach (GridBand band in this)
            {
                band.Collection = null;
                band.ParentBand = null;
            }
            base.ClearItems();
            view?.OnColumnsChanged();
        }

        /// <inheritdoc />
        protected override void SetItem(int index, GridBand item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }
    }
}
