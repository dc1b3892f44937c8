/*
 * Hands the grid a new unchecked check-box cell on each call, whatever column index is asked for.
 */
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories
{
    /// <summary>Makes <see cref="CheckBoxCell"/>s.</summary>
    public class CheckBoxCellFactory : ICellFactory
    {
        /// <inheritdoc />
        public Cell CreateCell(int columnIndex)
        {
            return new CheckBoxCell();
        }
    }
}
