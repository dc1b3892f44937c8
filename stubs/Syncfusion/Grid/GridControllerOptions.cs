// Stand-in for Syncfusion.Windows.Forms.Grid.GridControllerOptions (Syncfusion.Grid.Windows): what the mouse does in a grid: raise cell clicks, select cells.

using System;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// What the mouse does in a grid: raise cell clicks, select cells.
    /// </summary>
    [Flags]
    public enum GridControllerOptions
    {
        ClickCells = 1,
        SelectCells = 2
    }
}
