using System;

namespace QUAREVIA.Framework.UI.Controls.ButtonStrip
{
    /// <summary>
    /// Tells which item of a <see cref="ButtonStrip"/> is now toggled and which was before.
    /// </summary>
    public class ButtonStripToggledItemChangedEventArgs : EventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public ButtonStripToggledItemChangedEventArgs(ButtonStripItem previousItem, ButtonStripItem newItem)
        {
            PreviousItem = previousItem;
            NewItem = newItem;
        }

        /// <summary>Gets the item toggled before (null for none).</summary>
        public ButtonStripItem PreviousItem { get; private set; }

        /// <summary>Gets the item toggled now (null for none).</summary>
        public ButtonStripItem NewItem { get; private set; }
    }
}
