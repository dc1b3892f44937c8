using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace QUAREVIA.Framework.UI.Controls.Table.CellEditors
{
    /// <summary>
    /// The settings of the text editor a table opens in a cell. The table shows it in place of the
    /// cell, without a border, and posts its text to the cell when editing ends. When a column is
    /// fitted to its content, <see cref="CustomCalcBestFitSize"/> lets the owner correct the width
    /// each cell needs.
    /// </summary>
    public class RepositoryItemInTableTextEdit : RepositoryItemTextEdit
    {
        /// <summary>Raised for each cell while a column is fitted to its content.</summary>
        public event EventHandler<CustomCalcBestFitSizeEventArgs> CustomCalcBestFitSize;

        /// <inheritdoc/>
        protected override int CalcBestFitWidth(Graphics g, object editValue, string displayText, Font font)
        {
            int width = base.CalcBestFitWidth(g, editValue, displayText, font);
            var handler = CustomCalcBestFitSize;
            if (handler == null)
            {
                return width;
            }
            var appearance = new AppearanceObject();
            appearance.Assign(Appearance);
            appearance.Font = font;
            var args = new CustomCalcBestFitSizeEventArgs(editValue, appearance, new Size(width, font.Height));
            handler(this, args);
            return args.IsHandled ? args.Size.Width : width;
        }

        /// <inheritdoc/>
        protected override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            var source = item as RepositoryItemInTableTextEdit;
            if (source != null)
            {
                CustomCalcBestFitSize = source.CustomCalcBestFitSize;
            }
        }
    }
}
