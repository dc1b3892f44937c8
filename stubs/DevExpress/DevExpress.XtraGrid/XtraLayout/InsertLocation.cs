// Stands in for the DevExpress layout control: before or after a base item.
namespace DevExpress.XtraLayout.Utils
{
    /// <summary>Before or after the base item.</summary>
    public enum InsertLocation
    {
        /// <summary>Before: left of or above it.</summary>
        Before,

        /// <summary>After: right of or below it.</summary>
        After
    }
}
