// Stands in for the DevExpress library: an item's place in a menu.
namespace DevExpress.XtraBars
{
    /// <summary>An item's place in a menu.</summary>
    public class BarItemLink
    {
        internal BarItemLink(BarItem item, bool beginGroup)
        {
            Item = item;
            BeginGroup = beginGroup;
        }

        /// <summary>The item.</summary>
        public BarItem Item { get; }

        /// <summary>Whether a separator comes before the item.</summary>
        public bool BeginGroup { get; }
    }
}
