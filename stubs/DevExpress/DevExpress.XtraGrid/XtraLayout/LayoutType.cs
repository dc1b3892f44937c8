// Stands in for the DevExpress layout control: whether items go side by side or one above the other.
namespace DevExpress.XtraLayout.Utils
{
    /// <summary>Whether items go side by side or one above the other.</summary>
    public enum LayoutType
    {
        /// <summary>Side by side.</summary>
        Horizontal,

        /// <summary>One above the other.</summary>
        Vertical
    }
}
