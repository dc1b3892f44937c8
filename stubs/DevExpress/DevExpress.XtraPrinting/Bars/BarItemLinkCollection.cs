// Stands in for the DevExpress library: the item links of a menu.
using System.Collections.ObjectModel;

namespace DevExpress.XtraBars
{
    /// <summary>The items of a menu, each with whether a separator comes before it.</summary>
    public class BarItemLinkCollection : Collection<BarItemLink>
    {
        /// <summary>Adds an item, with a separator before it when <paramref name="beginGroup"/> is set.</summary>
        public BarItemLink Add(BarItem item, bool beginGroup)
        {
            var link = new BarItemLink(item, beginGroup);
            Add(link);
            return link;
        }
    }
}
