/*
 * Repository item behind FxQuoteboardButtonEdit: it supplies the custom view info and painter and
 * registers the editor under CUSTOM_EDIT_NAME. EditorTypeName returns that same name, so the
 * registry lookup finds this entry.
 */
using QUAREVIA.Trading.FxQuoteboard.Domain.Exception;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace QUAREVIA.Trading.FxQuoteboard.UI.Editors
{
    [UserRepositoryItem("Register")]
    internal sealed class FxQuoteboardRepositoryItemButtonEdit : RepositoryItemButtonEdit
    {
        /// <summary>
        /// Registry key returned by EditorTypeName both here and in FxQuoteboardButtonEdit.
        /// </summary>
        public const string CUSTOM_EDIT_NAME = "FxQuoteboardRepositoryItemButtonEdit";

        static FxQuoteboardRepositoryItemButtonEdit()
        {
            Register();
        }

        public override BaseEditPainter CreatePainter()
        {
            return new FxQuoteboardButtonEditPainter();
        }

        public override string EditorTypeName
        {
            get { return CUSTOM_EDIT_NAME; }
        }

        public override BaseEditViewInfo CreateViewInfo()
        {
            return new FxQuoteboardButtonEditViewInfo(this);
        }

        public static void Register()
        {
            // Register is called from both this static constructor and the editor's static
            // constructor, so it can run more than once per process.
            EditorRegistrationInfo.Default.Editors.Add(new EditorClassInfo(CUSTOM_EDIT_NAME, typeof(FxQuoteboardButtonEdit), typeof(FxQuoteboardRepositoryItemButtonEdit), typeof(FxQuoteboardButtonEditViewInfo), new FxQuoteboardButtonEditPainter(), false, null));
        }
    }
}
