/*
 * Gives the grid a new ShortcutEditCell for every requested cell, whatever the column index.
 */
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;

namespace QUAREVIA.Trading.UI.KeyboardShortcuts
{
    public class ShortcutEditCellFactory : ICellFactory
    {
        #region ICellFactory members
        public Cell CreateCell(int columnIndex)
        {
            return new ShortcutEditCell();
        }
        #endregion
    }
}
