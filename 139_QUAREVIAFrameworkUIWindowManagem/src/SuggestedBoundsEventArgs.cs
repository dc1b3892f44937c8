using System;
using System.Windows.Forms;
using System.Drawing;

namespace QUAREVIA.Framework.UI.WindowManagement.Snapping
{
    /// <summary>
    /// Carries a proposed window rectangle. Handlers can change it through the setter.
    /// </summary>
    public class SuggestedBoundsEventArgs : EventArgs
    {
        private Rectangle _bounds;

        #region Properties
        public Rectangle Bounds
        {
            get { return _bounds; }
            set { _bounds = value; }
        }
        #endregion
        #region Constructor
        public SuggestedBoundsEventArgs(Rectangle bounds)
        {
            _bounds = bounds;
        }
        #endregion
    }
}
