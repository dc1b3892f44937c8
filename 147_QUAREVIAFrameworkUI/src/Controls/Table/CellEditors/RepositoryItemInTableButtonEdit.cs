using System;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;

namespace QUAREVIA.Framework.UI.Controls.Table.CellEditors
{
    /// <summary>
    /// The settings of a button editor shown in table cells. Before each of its buttons is drawn in
    /// a cell, <see cref="CustomDrawButton"/> lets the table's owner replace the button face by a
    /// fill and an icon.
    /// </summary>
    public class RepositoryItemInTableButtonEdit : RepositoryItemButtonEdit
    {
        /// <summary>Raised before a button is drawn in a cell.</summary>
        public event EventHandler<CustomDrawButtonEventArgs> CustomDrawButton;

        /// <summary>The in-table options of the buttons.</summary>
        public InTableButtonProperties InTableButtonProperties { get; } = new InTableButtonProperties();

        /// <summary>Whether the editor's text area leaves the cell's background showing instead of filling its own.</summary>
        public bool UseParentBackground { get; set; }

        /// <inheritdoc/>
        public override BaseEditPainter CreatePainter()
        {
            return new InTableButtonEditPainter();
        }

        /// <inheritdoc/>
        protected override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            var source = item as RepositoryItemInTableButtonEdit;
            if (source == null)
            {
                return;
            }
            InTableButtonProperties.Assign(source.InTableButtonProperties);
            UseParentBackground = source.UseParentBackground;
            CustomDrawButton = source.CustomDrawButton;
        }

        /// <summary>Raises <see cref="CustomDrawButton"/>.</summary>
        internal void RaiseCustomDrawButton(CustomDrawButtonEventArgs e)
        {
            CustomDrawButton?.Invoke(this, e);
        }
    }
}
