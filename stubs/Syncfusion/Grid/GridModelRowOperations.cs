// Part of the stand-in for Syncfusion.Windows.Forms.Grid.GridModel (Syncfusion.Grid.Windows): facts
// about the rows of a grid. Row 0 is the header row; data rows follow from HeaderCount + 1.

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Row facts of a grid model.
    /// </summary>
    public sealed class GridModelRowOperations
    {
        internal GridModelRowOperations()
        {
        }

        /// <summary>
        /// The index of the last header row.
        /// </summary>
        public int HeaderCount
        {
            get { return 0; }
        }
    }
}
