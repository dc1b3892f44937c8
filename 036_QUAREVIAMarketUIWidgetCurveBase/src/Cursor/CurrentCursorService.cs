/*
 * Exposes the cursor state of a horizontal and a vertical cursor chart element through one service
 * object, so other chart parts can query it and subscribe without holding those elements. It
 * stores no cursor data itself: current cursors, cursor lists and change events all forward to the
 * two elements, and the event accessors attach handlers directly to the elements' own events. Its
 * only state is two mouse-reposition flags. The horizontal element raises these flags before it
 * moves the pointer in code, and it clears the vertical flag after the next mouse move.
 */
using QUAREVIA.Framework.Core.Utility;
using System.Collections.Generic;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Cursor
{
    public class CurrentCursorService : ICurrentCursorService
    {
        private readonly HorizontalCursorChartElement _horizontalCursors;
        private readonly VerticalCursorChartElement _verticalCursors;
        private bool _repositionMouseHorizontally;
        private bool _repositionMouseVertically;

        public CurrentCursorService(HorizontalCursorChartElement horizontalCursors, VerticalCursorChartElement verticalCursors)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(horizontalCursors, "horizontalCursors");
            QUAREVIAUtils.VerifyArgumentNotNull(verticalCursors, "verticalCursors");
            _horizontalCursors = horizontalCursors;
            _verticalCursors = verticalCursors;
        }

        /// <summary>
        /// True while either element has a current cursor, so key and click handlers can tell
        /// whether anything is still selected on either axis.
        /// </summary>
        public bool IsCurrentCursor { get { return _horizontalCursors.CurrentCursor != null || _verticalCursors.CurrentCursor != null; } }

        public bool RepositionMouse
        {
            get { return _repositionMouseHorizontally || _repositionMouseVertically; }
            // Setting assigns both flags at once, while the getter is true if either is set.
            // Clearing only one flag therefore leaves RepositionMouse true.
            set { _repositionMouseHorizontally = _repositionMouseVertically = value; }
        }

        public bool RepositionMouseHorizontally
        {
            get { return _repositionMouseHorizontally; }
            set { _repositionMouseHorizontally = value; }
        }

        public bool RepositionMouseVertically
        {
            get { return _repositionMouseVertically; }
            set { _repositionMouseVertically = value; }
        }

        public VerticalCursor CurrentVerticalCursor { get { return _verticalCursors.CurrentCursor; } }
        public HorizontalCursor CurrentHorizontalCursor { get { return _horizontalCursors.CurrentCursor; } }

        public IEnumerable<VerticalCursor> VerticalCursor { get { return _verticalCursors.Cursors; } }
        public IEnumerable<HorizontalCursor> HorizontalCursors { get { return _horizontalCursors.Cursors; } }
        public event System.EventHandler VerticalCursorsChanged
        {
            add { _verticalCursors.ListChanged += value; }
            remove { _verticalCursors.ListChanged -= value; }
        }
        public event System.EventHandler VerticalCurrentCursorChanged
        {
            add { _verticalCursors.CurrentCursorChanged += value; }
            remove { _verticalCursors.CurrentCursorChanged -= value; }
        }
        public event System.EventHandler HorizontalCursorsChanged
        {
            add { _horizontalCursors.ListChanged += value; }
            remove { _horizontalCursors.ListChanged -= value; }
        }
    }
}
