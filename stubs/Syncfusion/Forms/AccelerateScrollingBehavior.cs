// Stand-in for Syncfusion.Windows.Forms.AccelerateScrollingBehavior (Syncfusion.Grid.Windows): how
// a grid speeds up scrolling while a scroll button is held. This replacement scrolls at one speed
// and only stores the setting.

namespace Syncfusion.Windows.Forms
{
    /// <summary>
    /// Scroll acceleration settings.
    /// </summary>
    public enum AccelerateScrollingBehavior
    {
        Both,
        All
    }
}
