/*
 * Presents the adapted form as a single snapping rectangle. The rectangle is built on the first
 * read and refreshed from the form's current bounds and window state on every read.
 */
namespace QUAREVIA.Framework.UI.WindowManagement.Snapping
{
	/// <summary>Provides Form rectangles for display WindowSnaping.</summary>
	public class FormRectanglesProvider : WindowAdapterBase, ISnappingRectanglesProvider
	{
        #region Private Fields.
        private SnappingRectangle[] _snappingRectangles;
        #endregion
        /// <summary>Initializes a new instance of the <see cref="FormRectanglesProvider" /> class.</summary>
        /// <param name="window">The window.</param>
        public FormRectanglesProvider(System.Windows.Forms.Form window)
            : base(window)
		{
        }
        #region ISnapRectangleProvider Members.
        /// <summary>Gets array of snapping rectangles.</summary>
        public SnappingRectangle[] SnappingRectangles
        {
            get
            {
                // The array is created once and then reused. Every read therefore returns the same
                // array instance, with its single element updated in place.
                if (_snappingRectangles == null)
                    _snappingRectangles = new SnappingRectangle[] { new SnappingRectangle(Window.Bounds) };
                else
                    _snappingRectangles[0].Bounds = Window.Bounds;
                // A maximized form offers no snapping; otherwise it snaps on horizontal and
                // vertical sides and by closeness. The mode is set again on each read, so it
                // follows changes of window state.
                _snappingRectangles[0].Mode = Window.WindowState == System.Windows.Forms.FormWindowState.Maximized ? SnappingMode.None : SnappingMode.Horizontal | SnappingMode.Vertical | SnappingMode.Closeness;
                return _snappingRectangles;
            }
        }
        #endregion
    }
}
