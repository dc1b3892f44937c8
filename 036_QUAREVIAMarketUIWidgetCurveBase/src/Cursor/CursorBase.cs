/*
 * Base for cursor types, holding the rectangle a chart element assigns as the cursor's on-screen
 * extents; it stays empty until first set.
 */
using QUAREVIA.Framework.UI.Rendering;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Cursor
{
    public abstract class CursorBase
    {
        public CursorBase()
        {
            _extents = RectangleD.Empty;
        }

        public RectangleD Extents
        {
            get { return _extents; }
            set
            {
                if (_extents != value)
                {
                    _extents = value;
                }
            }
        }

        private RectangleD _extents;
    }
}
