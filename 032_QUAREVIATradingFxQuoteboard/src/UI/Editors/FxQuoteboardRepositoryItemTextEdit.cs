/*
 * Repository item for the quoteboard text editor: it registers FxQuoteboardTextEdit under
 * CUSTOM_EDIT_NAME together with FxQuoteboardTextEditViewInfo and FxQuoteboardTextEditPainter. It
 * also creates those same view info and painter types for each editor instance.
 */
using QUAREVIA.Trading.FxQuoteboard.Domain.Exception;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace QUAREVIA.Trading.FxQuoteboard.UI.Editors
{
    /// <summary>
    /// Replaces the standard to draw borders at padding spaces.
    /// </summary>
    [UserRepositoryItem("Register")]
    internal sealed class FxQuoteboardRepositoryItemTextEdit : RepositoryItemTextEdit
    {
        /// <summary>
        /// Registry key; EditorTypeName here and in FxQuoteboardTextEdit both return it, which
        /// links the editor, repository item, view info and painter.
        /// </summary>
        public const string CUSTOM_EDIT_NAME = "FxQuoteboardRepositoryItemTextEdit";

        static FxQuoteboardRepositoryItemTextEdit()
        {
            Register();
        }

        #region · Overridden Methods ·

        public override BaseEditViewInfo CreateViewInfo()
        {
            return new FxQuoteboardTextEditViewInfo(this);
        }

        public override BaseEditPainter CreatePainter()
        {
            return new FxQuoteboardTextEditPainter();
        }

        public override string EditorTypeName
        {
            get { return CUSTOM_EDIT_NAME; }
        }

        #endregion

        #region · Public Methods ·

        public static void Register()
        {
            // The painter instance passed here is the registry's default one; CreatePainter
            // returns a new painter on each call.
            var editorClassInfo = new EditorClassInfo(CUSTOM_EDIT_NAME, typeof(FxQuoteboardTextEdit), typeof(FxQuoteboardRepositoryItemTextEdit), typeof(FxQuoteboardTextEditViewInfo), new FxQuoteboardTextEditPainter(), false, null);
            EditorRegistrationInfo.Default.Editors.Add(editorClassInfo);
        }

        #endregion
    }
}
