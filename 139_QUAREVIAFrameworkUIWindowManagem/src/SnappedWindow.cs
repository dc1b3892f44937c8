using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.WindowManagement.Snapping
{
    /// <summary>Represents a window that is about to be snapped.</summary>
    public class SnappedWindow
	{
        #region Private Fields.
        private WindowAdapter _adapter;
        private SnappingRectangle[] _initialSnappingRectangles;
        private Rectangle _initialBounds;
        #endregion
        /// <summary>Gets the window.</summary>
        public Form Window
        {
            get { return _adapter.Window; }
        }
        /// <summary>Gets window's initial location.</summary>
		public Point InitialLocation
		{
            get { return _initialBounds.Location; }
		}
        /// <summary>Gets window's initial bounds.</summary>
        public Rectangle InitialBounds
        {
            get { return _initialBounds; }
        }
        /// <summary>Gets the adapter.</summary>
        public WindowAdapter Adapter
        {
            get { return _adapter; }
        }
        /// <summary>Gets array of initial snapping rectangles.</summary>
        public SnappingRectangle[] InitialSnappingRectangles
        {
            get { return _initialSnappingRectangles; }
        }
        /// <summary>Initializes a new instance of the <see cref="SnappedWindow" /> class.</summary>
        /// <param name="adapter">The window adapter.</param>
        public SnappedWindow(WindowAdapter adapter)
        {
            if (adapter == null)
                throw new ArgumentNullException("windowAdapter");
            _adapter = adapter;
            // The array is cloned so later refreshes of the provider's array do not alter this
            // snapshot; the elements themselves are copied only if SnappingRectangle is a value
            // type.
            _initialSnappingRectangles = (SnappingRectangle[])_adapter.SnappingRectangles.Clone();
            // Bounds are captured at construction, so the object should be created when the drag
            // begins.
            _initialBounds = _adapter.Window.Bounds;
        }
    }
}
