using System;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Cursor
{
    /// <summary>
    /// Contains cursor index (required) and value (optional, <c>null</c> means that no value will be set).
    /// </summary>
    public class CursorDataEventArgs : EventArgs
    {
        /// <summary>
        /// Cursor index.
        /// </summary>
        private readonly int _cursorIndex;
        /// <summary>
        /// Cursor value.
        /// </summary>
        private int? _cursorValue;

        /// <summary>
        /// Whether to redraw cursors.
        /// </summary>
        private bool _redrawCursors;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="cursorIndex">The cursor index.</param>
        /// <param name="redrawCursors">Whether to redraw cursors.</param>
        public CursorDataEventArgs(int cursorIndex, bool redrawCursors)
        {
            // The cursor value stays null unless it is set, which means no value is applied.
            _cursorIndex = cursorIndex;
            _redrawCursors = redrawCursors;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="cursorIndex">The cursor index.</param>
        public CursorDataEventArgs(int cursorIndex) : this(cursorIndex, true)
        {
        }

        /// <summary>
        /// Gets cursor index.
        /// </summary>
        public int CursorIndex
        {
            get { return _cursorIndex; }
        }

        /// <summary>
        /// Gets or sets cursor value.
        /// </summary>
        public int? CursorValue
        {
            get { return _cursorValue; }
            // Null means leave the cursor value unchanged; any integer is an index to apply.
            set { _cursorValue = value; }
        }

        /// <summary>
        /// Gets or sets whether to redraw cursors.
        /// </summary>
        public bool RedrawCursors
        {
            get { return _redrawCursors; }
            set { _redrawCursors = value; }
        }
    }
}
