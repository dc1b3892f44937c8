using System;

namespace QUAREVIA.Framework.UI.Controls.AdvancedTabbing
{
    /// <summary>
    /// Selection state shared by the tabs of one tab strip: which tab (by index) is selected.
    /// Tabs created for a context draw themselves selected when their index is the context's
    /// <see cref="SelectedIndex"/>. -1 means no tab is selected.
    /// </summary>
    public class TabContext
    {
        private int _selectedIndex;

        /// <summary>Raised after <see cref="SelectedIndex"/> changed.</summary>
        public event EventHandler SelectedIndexChanged;

        /// <summary>Index of the selected tab (the first tab by default); -1 for none.</summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (value < -1)
                    throw new ArgumentOutOfRangeException("value", value, "The index must be -1 or more.");
                if (_selectedIndex == value)
                    return;
                _selectedIndex = value;
                EventHandler handler = SelectedIndexChanged;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }
    }
}
