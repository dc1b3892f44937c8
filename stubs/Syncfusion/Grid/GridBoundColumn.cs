// Stand-in for Syncfusion.Windows.Forms.Grid.GridBoundColumn (Syncfusion.Grid.Windows): a grid
// column showing one property of the bound list's items, with its header text and cell style.

using System.ComponentModel;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// A column bound to a property of the data source's items.
    /// </summary>
    public class GridBoundColumn
    {
        /// <summary>
        /// The name of the item property the column shows; an empty name leaves the cells empty.
        /// </summary>
        public string MappingName { get; set; }

        /// <summary>
        /// The header text; the mapping name when not set.
        /// </summary>
        public string HeaderText { get; set; }

        /// <summary>
        /// The style of the column's cells.
        /// </summary>
        public GridStyleInfo StyleInfo { get; set; } = new GridStyleInfo();

        /// <summary>
        /// The item property the column shows, found when the grid binds its columns; null until
        /// then or when the items have no such property.
        /// </summary>
        public PropertyDescriptor PropertyDescriptor { get; internal set; }
    }
}
