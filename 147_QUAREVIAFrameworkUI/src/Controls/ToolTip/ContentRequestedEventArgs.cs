using System;
using System.Drawing;

namespace QUAREVIA.Framework.UI.Controls.ToolTip
{
    /// <summary>
    /// Asks for the content of a tooltip at a cursor position.
    /// </summary>
    public class ContentRequestedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the request.
        /// </summary>
        public ContentRequestedEventArgs(Point cursorPosition, ToolTipItemsCollection content)
        {
            CursorPosition = cursorPosition;
            Content = content;
        }

        /// <summary>Gets the cursor position in the coordinates of the control.</summary>
        public Point CursorPosition { get; private set; }

        /// <summary>Gets the items the tooltip shows; the handler fills them.</summary>
        public ToolTipItemsCollection Content { get; private set; }

        /// <summary>Gets or sets whether no tooltip is shown for the position.</summary>
        public bool Cancel { get; set; }
    }
}
