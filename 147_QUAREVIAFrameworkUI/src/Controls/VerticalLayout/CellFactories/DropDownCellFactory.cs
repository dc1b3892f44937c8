/*
 * Turns any sequence into a fixed item array once, then copies those items into the list of every
 * drop-down cell it makes.
 */
using System.Collections;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories
{
    /// <summary>Makes <see cref="DropDownCell"/>s listing the given items.</summary>
    public class DropDownCellFactory : ICellFactory
    {
        private readonly object[] _items;

        /// <summary>Makes cells whose lists hold <paramref name="items"/>.</summary>
        public DropDownCellFactory(IEnumerable items)
        {
            // The sequence is read only here, so later changes to it do not reach new cells.
            _items = items.EnsureArgumentNotNull(nameof(items)).Cast<object>().ToArray();
        }

        /// <inheritdoc />
        public Cell CreateCell(int columnIndex)
        {
            var cell = new DropDownCell();
            cell.Control.Items.AddRange(_items);
            return cell;
        }
    }
}
