// Part of the stand-in for Syncfusion.Windows.Forms.Grid.GridModel (Syncfusion.Grid.Windows): the
// cell models of a grid, by the cell type name they draw.

using System;
using System.Collections.Generic;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Cell models by cell type.
    /// </summary>
    public sealed class GridCellModelCollection
    {
        private readonly Dictionary<string, GridCellModelBase> _models = new Dictionary<string, GridCellModelBase>(StringComparer.OrdinalIgnoreCase);

        internal GridCellModelCollection()
        {
        }

        /// <summary>
        /// Has <paramref name="model"/> draw the cells of type <paramref name="cellType"/>, in place of
        /// any model that drew them before.
        /// </summary>
        public void Add(string cellType, GridCellModelBase model)
        {
            _models[cellType] = model;
        }

        internal GridCellModelBase Find(string cellType)
        {
            GridCellModelBase model;
            return cellType != null && _models.TryGetValue(cellType, out model) ? model : null;
        }
    }
}
