namespace QUAREVIA.Framework.UI.Controls.Grid
{
    /// <summary>
    /// A rectangular block of grid cells, from a first to a last cell, both included.
    /// </summary>
    public sealed class GridRegion
    {
        private readonly GridIndex _start;
        private readonly GridIndex _end;

        /// <summary>Creates the region from <paramref name="start"/> to <paramref name="end"/>, both included.</summary>
        public GridRegion(GridIndex start, GridIndex end)
        {
            _start = start;
            _end = end;
        }

        /// <summary>The first column of the region.</summary>
        public int StartColumn
        {
            get { return _start.Column; }
        }

        /// <summary>The last column of the region.</summary>
        public int EndColumn
        {
            get { return _end.Column; }
        }

        /// <summary>The first row of the region.</summary>
        public int StartRow
        {
            get { return _start.Row; }
        }

        /// <summary>The last row of the region.</summary>
        public int EndRow
        {
            get { return _end.Row; }
        }
    }
}
