// Stands in for the DevExpress layout control: how a layout item's size is limited.
namespace DevExpress.XtraLayout
{
    /// <summary>How a layout item's size is limited.</summary>
    public enum SizeConstraintsType
    {
        /// <summary>By its content.</summary>
        Default,

        /// <summary>By its MinSize and MaxSize: a zero extent stretches, a set one is kept.</summary>
        Custom
    }
}
