namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows
{
    /// <summary>The radio buttons of one value column of a radio row or radio group.</summary>
    public sealed class RadioGroup
    {
        private readonly RadioOptionSet _optionSet;
        private readonly int _columnIndex;

        internal RadioGroup(RadioOptionSet optionSet, int columnIndex)
        {
            _optionSet = optionSet;
            _columnIndex = columnIndex;
        }

        /// <summary>
        /// Value of the checked option, or null. Setting it checks the option with that value
        /// (none if no option has it) and raises RadioOptionChanged if the choice changed.
        /// </summary>
        public object Value
        {
            get { return _optionSet.GetValue(_columnIndex); }
            set { _optionSet.SetValue(_columnIndex, value); }
        }

        /// <summary>Enables or disables the column's radio buttons.</summary>
        public void SetEnabled(bool enabled)
        {
            foreach (var option in _optionSet.Options)
            {
                var cell = RadioOptionSet.GetCell(option, _columnIndex);
                if (cell != null)
                {
                    cell.Enabled = enabled;
                }
            }
        }

        /// <summary>Shows or hides the column's radio buttons.</summary>
        public void SetVisible(bool visible)
        {
            foreach (var option in _optionSet.Options)
            {
                var cell = RadioOptionSet.GetCell(option, _columnIndex);
                if (cell != null)
                {
                    cell.Visible = visible;
                }
            }
        }
    }
}
