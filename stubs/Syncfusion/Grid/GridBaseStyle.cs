// Stand-in for Syncfusion.Windows.Forms.Grid.GridBaseStyle (Syncfusion.Grid.Windows): a named style
// that cell styles inherit from through their BaseStyle. The grid uses "Standard" for data cells,
// "Column Header" for the header row and "Row Header" for the header column.

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// A named base style.
    /// </summary>
    public class GridBaseStyle
    {
        private readonly GridStyleInfo _styleInfo = new GridStyleInfo();

        public string Name { get; set; }

        public GridStyleInfo StyleInfo
        {
            get { return _styleInfo; }
        }
    }
}
