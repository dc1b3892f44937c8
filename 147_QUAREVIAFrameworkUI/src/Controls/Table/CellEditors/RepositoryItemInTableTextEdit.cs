using DevExpress.XtraEditors.Repository;

namespace QUAREVIA.Framework.UI.Controls.Table.CellEditors
{
    /// <summary>
    /// The settings of the text editor a table opens in a cell. The table shows it in place of the
    /// cell, without a border, and posts its text to the cell when editing ends.
    /// </summary>
    public class RepositoryItemInTableTextEdit : RepositoryItemTextEdit
    {
    }
}
