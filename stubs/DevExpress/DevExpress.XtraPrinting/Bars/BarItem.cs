// Stands in for the DevExpress library: an item of a menu.
namespace DevExpress.XtraBars
{
    /// <summary>An item of a menu.</summary>
    public class BarItem
    {
        /// <summary>Raised when the item is clicked.</summary>
        public event ItemClickEventHandler ItemClick;

        /// <summary>The item's id.</summary>
        public int Id { get; set; }

        /// <summary>The item's text.</summary>
        public string Caption { get; set; }

        /// <summary>Whether the item can be clicked.</summary>
        public bool Enabled { get; set; } = true;

        internal void OnItemClick()
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this));
        }
    }
}
