/*
 * Exposes the current vertical and horizontal cursors and the full set of each. It also carries
 * flags for repositioning the mouse overall, horizontally or vertically. Three events report
 * changes to the vertical set, the horizontal set and the current vertical cursor; none reports a
 * change of the current horizontal cursor.
 */
using System;
using System.Collections.Generic;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Cursor
{
    public interface ICurrentCursorService
    {
        Boolean IsCurrentCursor
        {
            get;
        }

        Boolean RepositionMouse
        {
            get;
            set;
        }

        Boolean RepositionMouseHorizontally
        {
            get;
            set;
        }

        Boolean RepositionMouseVertically
        {
            get;
            set;
        }

        VerticalCursor CurrentVerticalCursor
        {
            get;
        }

        HorizontalCursor CurrentHorizontalCursor
        {
            get;
        }

        IEnumerable<VerticalCursor> VerticalCursor
        {
            get;
        }

        IEnumerable<HorizontalCursor> HorizontalCursors
        {
            get;
        }

        event EventHandler VerticalCursorsChanged;

        event EventHandler HorizontalCursorsChanged;

        event EventHandler VerticalCurrentCursorChanged;
    }
}
