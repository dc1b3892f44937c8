namespace QUAREVIA.Framework.UI.WindowManagement.Snapping
{
    /// <summary>Represents a <see cref="SnappedWindow" /> object that is about to resize.</summary>
    public class ResizingWindow : SnappedWindow
	{
        #region Private Fields.
        /// <summary>
        /// Kept separate from the resizing edge; both are fixed at construction and never change
        /// afterwards.
        /// </summary>
        private WindowEdges _leadingWindowEdge;
        private WindowEdges _resizingEdge;
        #endregion
        /// <summary>Gets leading window edge.</summary>
		public WindowEdges LeadingWindowEdge
		{
            get { return _leadingWindowEdge; }
		}
        /// <summary>Gets resizing edges.</summary>
        public WindowEdges ResizingEdge
        {
            get { return _resizingEdge; }
        }

        /// <summary>Initializes a new instance of the <see cref="ResizingWindow" /> class.</summary>
        /// <param name="adapter">The snapping window.</param>
        /// <param name="leadingWindowEdge">The leading window edge.</param>
        /// <param name="resizingEdge">The resizing edge.</param>
        public ResizingWindow(WindowAdapter adapter, WindowEdges leadingWindowEdge, WindowEdges resizingEdge)
            : base(adapter)
		{
            _leadingWindowEdge = leadingWindowEdge;
            _resizingEdge = resizingEdge;
		}
	}
}
