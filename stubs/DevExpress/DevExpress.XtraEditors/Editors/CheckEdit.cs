// Stands in for the DevExpress library: a check box editor and a picture editor.
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
    /// <summary>A check editor: a glyph and a caption; a click or the space key toggles its boolean value.</summary>
    public class CheckEdit : BaseEdit
    {
        /// <summary>Creates an unchecked check editor.</summary>
        public CheckEdit()
        {
            EditValue = false;
            SetStyle(ControlStyles.Selectable, true);
        }

        /// <inheritdoc />
        public override string EditorTypeName => EditorNames.CheckEdit;

        /// <summary>The editor's settings.</summary>
        public new RepositoryItemCheckEdit Properties => (RepositoryItemCheckEdit)base.Properties;

        /// <summary>Toggles the value.</summary>
        internal void Toggle()
        {
            if (Properties.ReadOnly)
                return;
            EditValue = CheckEditViewInfo.ToCheckState(EditValue, Properties) != CheckState.Checked;
        }

        /// <inheritdoc />
        protected override void OnClick(EventArgs e)
        {
            Focus();
            Toggle();
            base.OnClick(e);
        }

        /// <inheritdoc />
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (!e.Handled && e.KeyCode == Keys.Space)
                Toggle();
        }
    }

    /// <summary>A picture editor: it shows an image value.</summary>
    public class PictureEdit : BaseEdit
    {
        /// <inheritdoc />
        public override string EditorTypeName => EditorNames.PictureEdit;

        /// <summary>The editor's settings.</summary>
        public new RepositoryItemPictureEdit Properties => (RepositoryItemPictureEdit)base.Properties;

        /// <inheritdoc />
        internal override bool AllowAutoHeight => false;
    }
}
