using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.WindowManagement.Snapping
{
    /// <summary>Represents a snapping relation of Resizing Window.</summary>
    public class ResizingRelation : SnappingRelation
	{
        #region Private Fields.
        private WindowEdges _edge;
        /// <summary>
        /// Held alongside the base relation so a resize can be computed from the window's bounds at
        /// the time the relation was made.
        /// </summary>
        private Rectangle _currentWindowBounds;
        #endregion
        /// <summary>Edge of a window.</summary>
        public WindowEdges Edge
        {
            get { return _edge; }
        }
        /// <summary>Gets current window bounds.</summary>
        public Rectangle CurrentWindowBounds
        {
            get { return _currentWindowBounds; }
        }
        /// <summary>Initializes a new instance of the <see cref="ResizingRelation" /> class.</summary>
        /// <param name="target">Target rectangle.</param>
        /// <param name="window">Window's rectangle.</param>
        /// <param name="offset">Offset from central.</param>
        /// <param name="edge">Associated edge of the window.</param>
        /// <param name="currentWindowBounds">The current window bounds.</param>
        public ResizingRelation(SnappingRectangle target, SnappingRectangle window, Point offset, WindowEdges edge, Rectangle currentWindowBounds)
			: base(target, window, offset)
		{
			_edge = edge;
			_currentWindowBounds = currentWindowBounds;
		}
	}
}
