using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.WindowManagement.Snapping
{
    /// <summary>Contains event arguments for resizing.</summary>
	public class ResizingEventArgs : SuggestedBoundsEventArgs
	{
        #region Private Fields.
        /// <summary>
        /// Flags from WindowEdges; a corner drag sets two edges, an unknown sizing code gives None.
        /// </summary>
        private WindowEdges _movingEdges;
        #endregion
        /// <summary>Initializes a new instance of the <see cref="ResizingEventArgs" /> class.</summary>
        /// <param name="movingEdges">Edges that are moving.</param>
        /// <param name="bounds">Window's bounds.</param>
        public ResizingEventArgs(WindowEdges movingEdges, Rectangle bounds)
            : base(bounds)
		{
            _movingEdges = movingEdges;
        }
        /// <summary>Edges that are moving.</summary>
        public WindowEdges MovingEdges
        {
            get { return _movingEdges; }
        }
	}
}
