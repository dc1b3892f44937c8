using System;

namespace QUAREVIA.Framework.UI.Controls.AdvancedTabbing
{
    /// <summary>Data of a tab selection: the selected tab and its index in the strip.</summary>
    public class TabStripSelectEventArgs<T> : EventArgs
    {
        public TabStripSelectEventArgs(T item, int index)
        {
            Item = item;
            Index = index;
        }

        /// <summary>The tab the user selected.</summary>
        public T Item { get; private set; }

        /// <summary>Its index in the strip.</summary>
        public int Index { get; private set; }
    }
}
