// Stand-in for Syncfusion.Windows.Forms.Grid.GridSelectionReason (Syncfusion.Grid.Windows): what changed a grid's selection.

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// What changed a grid's selection.
    /// </summary>
    public enum GridSelectionReason
    {
        MouseUp,
        SetCurrentCell
    }
}
