using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows
{
    /// <summary>
    /// The radio logic of a row whose child rows are <see cref="SingleRadioOptionRow"/>s: per
    /// column at most one option is checked; a click checks the option, clears the others of the
    /// column and raises <see cref="RadioOptionChanged"/> with the option's value. Child rows that
    /// are not options are left alone.
    /// </summary>
    internal sealed class RadioOptionSet
    {
        private readonly RowBase _owner;

        public RadioOptionSet(RowBase owner)
        {
            _owner = owner;
        }

        /// <summary>Raised when the checked option of a column changes.</summary>
        public event EventHandler<CellValueChangedEventArgs> RadioOptionChanged;

        public RowBase Owner
        {
            get { return _owner; }
        }

        /// <summary>The option rows, in order.</summary>
        public IEnumerable<SingleRadioOptionRow> Options
        {
            get
            {
                foreach (var row in _owner.ChildRows)
                {
                    var option = row as SingleRadioOptionRow;
                    if (option != null)
                    {
                        yield return option;
                    }
                }
            }
        }

        /// <summary>The radio cell of <paramref name="option"/> in the column, or null.</summary>
        public static RadioButtonCell GetCell(SingleRadioOptionRow option, int columnIndex)
        {
            if (columnIndex < 0 || columnIndex >= option.Cells.Count)
            {
                return null;
            }
            return option.GetSpannedCell(columnIndex) as RadioButtonCell;
        }

        /// <summary>Value of the checked option of the column, or null.</summary>
        public object GetValue(int columnIndex)
        {
            foreach (var option in Options)
            {
                var cell = GetCell(option, columnIndex);
                if (cell != null && (bool)cell.Value)
                {
                    return option.RadioValue;
                }
            }
            return null;
        }

        /// <summary>Checks the option with <paramref name="value"/> in the column (none when no option has it).</summary>
        public void SetValue(int columnIndex, object value)
        {
            if (check(columnIndex, value))
            {
                raise(columnIndex, value);
            }
        }

        /// <summary>Called when the user clicks the radio button of <paramref name="option"/>.</summary>
        public void OnOptionClicked(SingleRadioOptionRow option, Cell cell)
        {
            if (check(cell.ColumnIndex, option.RadioValue))
            {
                raise(cell.ColumnIndex, option.RadioValue);
            }
        }

        private bool check(int columnIndex, object value)
        {
            bool changed = false;
            var seen = new HashSet<RadioButtonCell>();
            foreach (var option in Options)
            {
                var cell = GetCell(option, columnIndex);
                if (cell == null || !seen.Add(cell))
                {
                    continue;
                }
                bool isChecked = Equals(option.RadioValue, value);
                if ((bool)cell.Value != isChecked)
                {
                    cell.Value = isChecked;
                    changed = true;
                }
            }
            return changed;
        }

        private void raise(int columnIndex, object value)
        {
            RadioOptionChanged.InvokeEventHandler(_owner, new CellValueChangedEventArgs(columnIndex, value));
        }
    }
}
