using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace QUAREVIA.Framework.UI.Controls.Table.CellEditors
{
    /// <summary>
    /// A button editor shown in a table cell, with the settings of a <see cref="RepositoryItemInTableButtonEdit"/>.
    /// A right click on a button presses it when the settings' handlers support right clicks on that button.
    /// </summary>
    public class InTableButtonEdit : ButtonEdit
    {
        /// <summary>The editor's settings.</summary>
        public new RepositoryItemInTableButtonEdit Properties => (RepositoryItemInTableButtonEdit)base.Properties;

        /// <inheritdoc/>
        protected override RepositoryItem CreateRepositoryItem()
        {
            return new RepositoryItemInTableButtonEdit();
        }

        /// <inheritdoc/>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Right || !AllowButtonPress)
            {
                return;
            }
            UpdateViewInfoState();
            EditHitInfo info = ViewInfo.CalcHitInfo(e.Location);
            var button = info.HitObject as EditorButtonObjectInfoArgs;
            if (info.HitTest == EditHitTest.Button && button != null && Properties.IsRightClickSupported(button.Button))
            {
                OnPressButton(button);
            }
        }
    }
}
