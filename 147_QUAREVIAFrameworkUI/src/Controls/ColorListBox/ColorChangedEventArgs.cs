using System;

namespace QUAREVIA.Framework.UI.Controls.ColorListBox
{
    /// <summary>
    /// Names the entry of a <see cref="ColorListBox"/> whose colour the user changed.
    /// </summary>
    public class ColorChangedEventArgs : EventArgs
    {
        /// <summary>Creates the arguments for the entry at <paramref name="itemIndex"/>.</summary>
        public ColorChangedEventArgs(int itemIndex)
        {
            ItemIndex = itemIndex;
        }

        /// <summary>Gets the index of the entry.</summary>
        public int ItemIndex { get; private set; }
    }
}
