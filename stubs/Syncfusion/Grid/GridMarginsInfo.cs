// Stand-in for Syncfusion.Windows.Forms.Grid.GridMarginsInfo (Syncfusion.Grid.Windows): the space
// between a cell's edges and its text; a side left unset is inherited from the base style.

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Text margins of a style, in pixels.
    /// </summary>
    public sealed class GridMarginsInfo
    {
        private int? _left;
        private int? _right;

        internal GridMarginsInfo()
        {
        }

        public int Left
        {
            get { return _left ?? 0; }
            set { _left = value; }
        }

        public int Right
        {
            get { return _right ?? 0; }
            set { _right = value; }
        }

        internal void Inherit(GridMarginsInfo source)
        {
            _left = _left ?? source._left;
            _right = _right ?? source._right;
        }
    }
}
