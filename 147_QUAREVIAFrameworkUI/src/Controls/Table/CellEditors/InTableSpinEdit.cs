using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace QUAREVIA.Framework.UI.Controls.Table.CellEditors
{
    /// <summary>The spin editor a table opens in a cell, with the settings of a <see cref="RepositoryItemInTableSpinEdit"/>.</summary>
    public class InTableSpinEdit : BaseSpinEdit
    {
        /// <summary>The editor's settings.</summary>
        public new RepositoryItemInTableSpinEdit Properties => (RepositoryItemInTableSpinEdit)base.Properties;

        /// <inheritdoc/>
        protected override RepositoryItem CreateRepositoryItem()
        {
            return new RepositoryItemInTableSpinEdit();
        }
    }
}
