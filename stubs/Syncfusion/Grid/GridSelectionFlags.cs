// Stand-in for Syncfusion.Windows.Forms.Grid.GridSelectionFlags (Syncfusion.Grid.Windows): what the user can select, and how a selection is drawn.

using System;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// What the user can select, and how a selection is drawn.
    /// </summary>
    [Flags]
    public enum GridSelectionFlags
    {
        Row = 1,
        AlphaBlend = 2
    }
}
