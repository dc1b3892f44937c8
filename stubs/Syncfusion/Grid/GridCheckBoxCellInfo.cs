// Stand-in for the check box options of Syncfusion.Windows.Forms.Grid.GridStyleInfo
// (Syncfusion.Grid.Windows): the cell values that stand for a checked and an unchecked box. This
// replacement draws no check boxes and only stores them.

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Check box values of a style.
    /// </summary>
    public sealed class GridCheckBoxCellInfo
    {
        internal GridCheckBoxCellInfo()
        {
        }

        public string CheckedValue { get; set; }

        public string UncheckedValue { get; set; }

        internal void Inherit(GridCheckBoxCellInfo source)
        {
            CheckedValue = CheckedValue ?? source.CheckedValue;
            UncheckedValue = UncheckedValue ?? source.UncheckedValue;
        }
    }
}
