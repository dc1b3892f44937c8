// Stands in for the DevExpress library: a tooltip made of several text items.
using System.Collections.ObjectModel;
using System.Drawing;

namespace DevExpress.Utils
{
    /// <summary>A tooltip of several items, each with its own font.</summary>
    public class SuperToolTip
    {
        /// <summary>The items, shown one under the other.</summary>
        public ToolTipItemCollection Items { get; } = new ToolTipItemCollection();
    }

    /// <summary>One text item of a <see cref="SuperToolTip"/>.</summary>
    public class ToolTipItem
    {
        /// <summary>The text.</summary>
        public string Text { get; set; }

        /// <summary>The font; null uses the tooltip's font.</summary>
        public Font Font { get; set; }
    }

    /// <summary>The items of a <see cref="SuperToolTip"/>.</summary>
    public class ToolTipItemCollection : Collection<ToolTipItem>
    {
    }
}
