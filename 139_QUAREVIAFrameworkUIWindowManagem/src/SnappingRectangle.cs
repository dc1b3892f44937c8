/*
 * Pairs a screen rectangle with the snapping mode that says which sides of it take part in
 * snapping. Being a struct, it is copied wherever it is stored or returned.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.WindowManagement.Snapping
{
    /// <summary>
    /// Value type: changing Bounds or Mode on a copy does not affect the instance held in an array
    /// or another object.
    /// </summary>
    public struct SnappingRectangle
    {
        #region Fields
        private Rectangle _bounds;
        private SnappingMode _mode;
        #endregion

        #region Properties
        public Rectangle Bounds
        {
            get { return _bounds; }
            set { _bounds = value; }
        }

        public SnappingMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor with default both sides snapping mode.
        /// </summary>
        /// <param name="bounds">Snapping rectangle bounds.</param>
        public SnappingRectangle(Rectangle bounds)
        {
            _bounds = bounds;
            _mode = SnappingMode.BothSides;
        }

        /// <summary>
        /// Uses the mode exactly as given, with no check that the combination of flags is
        /// meaningful.
        /// </summary>
        public SnappingRectangle(Rectangle bounds, SnappingMode mode)
        {
            _bounds = bounds;
            _mode = mode;
        }
        #endregion
    }
}
