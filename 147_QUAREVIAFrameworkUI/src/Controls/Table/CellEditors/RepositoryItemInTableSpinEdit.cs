using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace QUAREVIA.Framework.UI.Controls.Table.CellEditors
{
    /// <summary>
    /// The settings of the spin editor a table opens in a cell. Its up and down buttons can be
    /// drawn from the table's button images (<see cref="InTableButtonProperties"/>).
    /// </summary>
    public class RepositoryItemInTableSpinEdit : RepositoryItemBaseSpinEdit
    {
        /// <summary>The in-table options of the spin buttons.</summary>
        public InTableButtonProperties InTableButtonProperties { get; } = new InTableButtonProperties();

        /// <summary>Whether the editor's text area leaves the cell's background showing instead of filling its own.</summary>
        public bool UseParentBackground { get; set; }

        /// <summary>Sets the look of a spinner inside a cell: no border and flat buttons.</summary>
        public void IntializeDefaultSpinner()
        {
            BorderStyle = BorderStyles.NoBorder;
            ButtonsStyle = BorderStyles.UltraFlat;
        }

        /// <inheritdoc/>
        public override BaseEdit CreateEditor()
        {
            var editor = new InTableSpinEdit();
            editor.Properties.Assign(this);
            return editor;
        }

        /// <inheritdoc/>
        protected override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            var source = item as RepositoryItemInTableSpinEdit;
            if (source == null)
            {
                return;
            }
            InTableButtonProperties.Assign(source.InTableButtonProperties);
            UseParentBackground = source.UseParentBackground;
        }
    }
}
