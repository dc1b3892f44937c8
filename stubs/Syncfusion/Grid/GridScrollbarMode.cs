// Stand-in for Syncfusion.Windows.Forms.Grid.GridScrollbarMode (Syncfusion.Grid.Windows): when a grid shows a scroll bar.

using System;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// When a grid shows a scroll bar.
    /// </summary>
    [Flags]
    public enum GridScrollbarMode
    {
        Disabled = 0,
        Automatic = 1,
        DetectIfShared = 2
    }
}
