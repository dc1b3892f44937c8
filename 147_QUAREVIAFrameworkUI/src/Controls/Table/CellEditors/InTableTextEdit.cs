using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace QUAREVIA.Framework.UI.Controls.Table.CellEditors
{
    /// <summary>A text editor shown over a table (in a cell or a header), with the settings of a <see cref="RepositoryItemInTableTextEdit"/>.</summary>
    public class InTableTextEdit : TextEdit
    {
        /// <summary>The editor's settings.</summary>
        public new RepositoryItemInTableTextEdit Properties => (RepositoryItemInTableTextEdit)base.Properties;

        /// <inheritdoc/>
        protected override RepositoryItem CreateRepositoryItem()
        {
            return new RepositoryItemInTableTextEdit();
        }
    }
}
