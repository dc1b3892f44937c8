// Stands in for the DevExpress library: a menu item with a check mark.
namespace DevExpress.XtraBars
{
    /// <summary>A menu item with a check mark.</summary>
    public class BarCheckItem : BarItem
    {
        /// <summary>Whether the item is checked.</summary>
        public bool Checked { get; set; }

        /// <summary>The group of items the item belongs to.</summary>
        public int GroupIndex { get; set; }
    }
}
