using System.Drawing;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories
{
    /// <summary>Makes read-only <see cref="TextCell"/>s.</summary>
    public class TextCellFactory : ICellFactory
    {
        private readonly ContentAlignment _alignment;

        /// <summary>Makes cells with left-aligned text.</summary>
        public TextCellFactory()
            : this(ContentAlignment.MiddleLeft)
        {
        }

        /// <summary>Makes cells with the text placed as <paramref name="alignment"/> says.</summary>
        public TextCellFactory(ContentAlignment alignment)
        {
            _alignment = alignment;
        }

        /// <inheritdoc />
        public virtual Cell CreateCell(int columnIndex)
        {
            return new TextCell(_alignment);
        }
    }
}
