// Stand-in for Syncfusion.Windows.Forms.Grid.GridProperties (Syncfusion.Grid.Windows): whether a
// grid shows its header row and header column. Marking headers and printing are not done by this
// replacement; those settings are only stored.

using System;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Header settings of a grid.
    /// </summary>
    public sealed class GridProperties
    {
        private readonly Action _changed;
        private bool _rowHeaders = true;
        private bool _colHeaders = true;

        internal GridProperties(Action changed)
        {
            _changed = changed;
        }

        /// <summary>
        /// Whether the header column (column 0) is shown.
        /// </summary>
        public bool RowHeaders
        {
            get { return _rowHeaders; }
            set
            {
                _rowHeaders = value;
                _changed();
            }
        }

        /// <summary>
        /// Whether the header row (row 0) is shown.
        /// </summary>
        public bool ColHeaders
        {
            get { return _colHeaders; }
            set
            {
                _colHeaders = value;
                _changed();
            }
        }

        public bool MarkColHeader { get; set; }

        public bool MarkRowHeader { get; set; }

        public bool PrintRowHeader { get; set; }
    }
}
