// Stands in for the DevExpress grid: the views a grid holds.
using System.Collections.ObjectModel;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
    /// <summary>The views of a grid; a view is held once, however often it is added.</summary>
    public class ViewRepositoryCollection : Collection<BaseView>
    {
        private readonly GridControl _grid;

        internal ViewRepositoryCollection(GridControl grid)
        {
            _grid = grid;
        }

        /// <summary>Adds several views.</summary>
        public void AddRange(BaseView[] views)
        {
            foreach (BaseView view in views)
                Add(view);
        }

        /// <summary>Adds a view not yet held and gives it the grid.</summary>
        protected override void InsertItem(int index, BaseView item)
        {
            if (item == null || Contains(item))
                return;
            base.InsertItem(index, item);
            if (item.GridControl != _grid)
                item.GridControl = _grid;
        }
    }
}
