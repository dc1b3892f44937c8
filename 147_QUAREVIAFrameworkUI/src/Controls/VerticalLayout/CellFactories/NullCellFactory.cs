namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories
{
    /// <summary>
    /// Makes no cells, so the caption of a property-grid row spans the whole row (e.g. for a radio
    /// row whose only values are its options).
    /// </summary>
    public sealed class NullCellFactory : ICellFactory
    {
        private static readonly NullCellFactory _instance = new NullCellFactory();

        private NullCellFactory()
        {
        }

        /// <summary>The factory.</summary>
        public static NullCellFactory Instance
        {
            get { return _instance; }
        }

        /// <summary>Returns null.</summary>
        public Cell CreateCell(int columnIndex)
        {
            return null;
        }
    }
}
