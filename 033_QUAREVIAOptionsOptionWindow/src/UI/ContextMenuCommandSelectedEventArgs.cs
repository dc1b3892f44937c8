/*
 * Event data carrying the option window command chosen from a context menu and the Point at which
 * it was chosen. Both values are fixed at construction.
 */
using QUAREVIA.Options.OptionWindow.UI.Contract;
using System;
using System.Drawing;

namespace QUAREVIA.Options.OptionWindow.UI
{
    internal sealed class ContextMenuCommandSelectedEventArgs : EventArgs
    {
        public ContextMenuCommandSelectedEventArgs(OptionWindowCommand command, Point position)
        {
            Command = command;
            Position = position;
        }

        public OptionWindowCommand Command { get; private set; }

        public Point Position { get; private set; }
    }
}
