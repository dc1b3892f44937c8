// Stands in for the DevExpress library: the settings of a numeric editor with up and down buttons.
using DevExpress.XtraEditors.Registrator;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>The settings of a spin editor; a spin that no handler handles steps a numeric value by one.</summary>
    public class RepositoryItemBaseSpinEdit : RepositoryItemButtonEdit
    {
        /// <inheritdoc />
        public override string EditorTypeName => EditorNames.BaseSpinEdit;
    }
}
