using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace QUAREVIA.SymbolSearch.Client.Tokening
{

    /// <summary>
    /// Tokened text data editor to be used with DataGrid
    /// </summary>
    sealed class RepositoryItemTokenedTextEdit : RepositoryItemTextEdit
    {
        /// <summary>
        /// Define a custom editor's type name to be used when registering it within the GetRegisteredEditors method of a ListBoxControl descendant class
        /// </summary>
        private const string EDITOR_TYPE_NAME = "TokenedTextEdit";

        /// <summary>
        /// Creates EditorClassInfo
        /// </summary>
        /// <returns>EditorClassInfo</returns>
        static EditorClassInfo createClassInfoTokenedTextEdit()
        {
            // Reuses the standard TextEdit editor and accessibility types but swaps in the tokened
            // view info and painter, which draw the highlighted fragments.
            return new EditorClassInfo(EDITOR_TYPE_NAME, typeof(TextEdit), typeof(RepositoryItemTokenedTextEdit), typeof(TokenedTextEditViewInfo),
                new TokenedTextEditPainter(), true, EditImageIndexes.TextEdit, typeof(DevExpress.Accessibility.TextEditAccessible));
        }

        /// <summary>
        /// Implemented this static constructor to create its EditorClassInfo and add it to the common list of editors. 
        /// </summary>
        static RepositoryItemTokenedTextEdit()
        {
            // The static constructor runs once per application domain; the Contains check still
            // avoids a duplicate entry if the name was registered elsewhere.
            if (!EditorRegistrationInfo.Default.Editors.Contains(EDITOR_TYPE_NAME))
            {
                EditorRegistrationInfo.Default.Editors.Add(createClassInfoTokenedTextEdit());
            }
        }

        /// <summary>
        /// Returns editor's type name. It must be identical to the editor's type name registered in the static constructor of a Repository Item descendant
        /// </summary>
        public override string EditorTypeName
        {
            // Must match EDITOR_TYPE_NAME registered above, otherwise the editor cannot find its
            // view info and painter.
            get { return RepositoryItemTokenedTextEdit.EDITOR_TYPE_NAME; }
        }
    }
}
