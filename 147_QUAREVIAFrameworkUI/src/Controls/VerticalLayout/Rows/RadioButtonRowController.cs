using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows
{
    /// <summary>
    /// Access to the radio options of a <see cref="RadioButtonRow"/> or
    /// <see cref="RadioButtonGroupRow"/>: one <see cref="RadioGroup"/> per value column, and one
    /// event for every change of a checked option (by the user or by code).
    /// </summary>
    public sealed class RadioButtonRowController
    {
        private readonly RadioOptionSet _optionSet;

        /// <summary>Creates the controller of <paramref name="row"/> (a radio row or radio group).</summary>
        public RadioButtonRowController(RowBase row)
        {
            row.VerifyArgumentNotNull(nameof(row));
            _optionSet = (row as RadioButtonRow)?.OptionSet ?? (row as RadioButtonGroupRow)?.OptionSet;
            if (_optionSet == null)
            {
                throw new ArgumentException("The row has no radio options.", nameof(row));
            }
        }

        /// <summary>
        /// Raised when the checked option of a column changes; ColumnIndex is the column and
        /// CellValue the value of the newly checked option.
        /// </summary>
        public event EventHandler<CellValueChangedEventArgs> RadioOptionChanged
        {
            add { _optionSet.RadioOptionChanged += value; }
            remove { _optionSet.RadioOptionChanged -= value; }
        }

        /// <summary>The row holding the options.</summary>
        public RowBase Row
        {
            get { return _optionSet.Owner; }
        }

        /// <summary>The radio buttons of the column at <paramref name="columnIndex"/>.</summary>
        public RadioGroup this[int columnIndex]
        {
            get { return new RadioGroup(_optionSet, columnIndex); }
        }
    }
}
