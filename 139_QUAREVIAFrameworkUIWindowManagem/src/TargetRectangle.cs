/*
 * Ties a snapping rectangle to the form it belongs to.
 */
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.WindowManagement.Snapping
{
    public class TargetRectangle
    {
        #region Fields
        /// <summary>
        /// Struct copy, fixed by the constructor because no setter is exposed.
        /// </summary>
        private SnappingRectangle _snappingRectangle;
        private Form _window;
        #endregion

        #region Properties
        public SnappingRectangle SnappingRectangle
        {
            get { return _snappingRectangle; }
        }
        public Form Window
        {
            get { return _window; }
        }
        #endregion

        #region Constructor
        public TargetRectangle(SnappingRectangle snappingRectangle, Form window)
        {
            _snappingRectangle = snappingRectangle;
            _window = window;
        }
        #endregion
    }
}
