// Stands in for the DevExpress library: the settings of a picture editor.
using DevExpress.XtraEditors.Registrator;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>The settings of an editor that shows an image value.</summary>
    public class RepositoryItemPictureEdit : RepositoryItem
    {
        /// <inheritdoc />
        public override string EditorTypeName => EditorNames.PictureEdit;

        /// <inheritdoc />
        protected internal override string GetDisplayText(object editValue)
        {
            return editValue == null || editValue is System.DBNull ? NullText : string.Empty;
        }
    }
}
