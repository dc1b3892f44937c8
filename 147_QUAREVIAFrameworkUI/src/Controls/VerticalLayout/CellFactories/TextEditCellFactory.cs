using System;
using QUAREVIA.Framework.UI.Controls.TextBox;
using QUAREVIA.Framework.UI.Controls.TextBox.TextBoxValidator;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories
{
    /// <summary>
    /// Makes <see cref="TextEditCell"/>s, optionally with a validator and a maximum text length, or
    /// set up per column by an initializer.
    /// </summary>
    public class TextEditCellFactory : ICellFactory
    {
        private readonly Action<TextEntryField, int> _initializer;

        /// <summary>Makes plain text cells.</summary>
        public TextEditCellFactory()
        {
        }

        /// <summary>Makes text cells that accept only what <paramref name="validator"/> accepts.</summary>
        public TextEditCellFactory(ITextValidator validator)
            : this((textBox, columnIndex) => textBox.TextValidator = validator)
        {
        }

        /// <summary>Makes validated text cells of at most <paramref name="maxLength"/> characters.</summary>
        public TextEditCellFactory(ITextValidator validator, int maxLength)
            : this((textBox, columnIndex) =>
            {
                textBox.TextValidator = validator;
                textBox.MaxLength = maxLength;
            })
        {
        }

        /// <summary>Makes text cells and lets <paramref name="initializer"/> set up each text box with its column index.</summary>
        public TextEditCellFactory(Action<TextEntryField, int> initializer)
        {
            _initializer = initializer;
        }

        /// <inheritdoc />
        public virtual Cell CreateCell(int columnIndex)
        {
            var cell = new TextEditCell();
            _initializer?.Invoke(cell.Control, columnIndex);
            return cell;
        }
    }
}
