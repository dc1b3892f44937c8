using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Registrator;

namespace QUAREVIA.Trading.FxQuoteboard.UI.Editors
{
    internal sealed class FxQuoteboardTextEdit : TextEdit
    {
        #region · Constructor(s) ·

        static FxQuoteboardTextEdit()
        {
            FxQuoteboardRepositoryItemTextEdit.Register();
        }

        public override string EditorTypeName
        {
            get { return FxQuoteboardRepositoryItemTextEdit.CUSTOM_EDIT_NAME; }
        }

        public new FxQuoteboardRepositoryItemTextEdit Properties
        {
            get { return base.Properties as FxQuoteboardRepositoryItemTextEdit; }
        }

        /// <summary>
        /// Any key combination whose key code is Tab counts as input, so the editor keeps Tab
        /// instead of letting focus move.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            if ((keyData & Keys.KeyCode) == Keys.Tab)
            {
                return true;
            }

            return base.IsInputKey(keyData);
        }

        #endregion
    }
}
