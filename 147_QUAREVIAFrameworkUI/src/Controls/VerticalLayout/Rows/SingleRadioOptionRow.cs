using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows
{
    /// <summary>
    /// One option of a radio row or radio group: a caption and a radio button per value column (or
    /// one spanning them). <see cref="RadioValue"/> is the value the option stands for.
    /// </summary>
    public class SingleRadioOptionRow : Row
    {
        private readonly object _radioValue;

        internal SingleRadioOptionRow(string caption, object radioValue, bool isSpanned)
            : base(new PropertyGridCellFactory(caption, columnIndex => new RadioButtonCell(), isSpanned))
        {
            _radioValue = radioValue;
        }

        /// <summary>The value selected by this option.</summary>
        public object RadioValue
        {
            get { return _radioValue; }
        }

        internal override void OnCellValueChanged(Cell cell)
        {
            base.OnCellValueChanged(cell);
            if (cell is RadioButtonCell && !(bool)cell.Value)
            {
                getOptionSet()?.OnOptionClicked(this, cell);
            }
        }

        private RadioOptionSet getOptionSet()
        {
            var radioRow = ParentRowBase as RadioButtonRow;
            if (radioRow != null)
            {
                return radioRow.OptionSet;
            }
            return (ParentRowBase as RadioButtonGroupRow)?.OptionSet;
        }
    }
}
