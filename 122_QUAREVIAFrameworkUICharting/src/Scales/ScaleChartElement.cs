using System.Drawing;
using QUAREVIA.Framework.UI.Charting.Layout;
using QUAREVIA.Framework.UI.Rendering;

namespace QUAREVIA.Framework.UI.Charting.Scales
{
    /// <summary>
    /// This class represents base class for the axis chart elements
    /// </summary>
    public abstract class ScaleChartElement : ChartElement, IHasSnapPoint
    {
        /// <summary>
        /// A null value means no explicit snap point is set and the preferred one is used.
        /// </summary>
        private Point? _snapPoint;

        /// <summary>
        /// Returns chart element extents
        /// </summary>
        public override Rectangle Extents
        {
            get { return base.Extents; }
            set
            {
                // Changing the extents drops any explicit snap point so it falls back to the new
                // bottom-right corner.
                _snapPoint = null;
                base.Extents = value;
            }
        }

        #region Snap point methods

        /// <summary>
        /// Get or set the <see cref="Point"/> value used for layout purporse
        /// </summary>
        protected virtual Point SnapPoint
        {
            get
            {
                return _snapPoint ?? PreferredSnapPoint;
            }
            set
            {
                _snapPoint = value;
            }
        }

        /// <summary>
        /// Return the preferred <see cref="Point"/> value used for layout purporse
        /// </summary>
        protected virtual Point PreferredSnapPoint
        {
            get { return new Point(Extents.Right, Extents.Bottom); }
        }

        #region IHasSnapPoint implementation

        /// <summary>
        /// Explicit implementation routes interface access through the protected virtual members so
        /// overrides in derived elements apply.
        /// </summary>
        Point IHasSnapPoint.SnapPoint
        {
            get
            {
                return SnapPoint;
            }
            set
            {
                SnapPoint = value;
            }
        }

        Point IHasSnapPoint.PreferredSnapPoint
        {
            get { return PreferredSnapPoint; }
        }

        #endregion

        #endregion
    }
}
