using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories
{
    /// <summary>Makes <see cref="ColorCell"/>s; it has no state, so one instance serves all rows.</summary>
    public sealed class ColorCellFactory : ICellFactory
    {
        private static readonly ColorCellFactory _instance = new ColorCellFactory();

        private ColorCellFactory()
        {
        }

        /// <summary>The factory.</summary>
        public static ColorCellFactory Instance
        {
            get { return _instance; }
        }

        /// <inheritdoc />
        public Cell CreateCell(int columnIndex)
        {
            return new ColorCell();
        }
    }
}
