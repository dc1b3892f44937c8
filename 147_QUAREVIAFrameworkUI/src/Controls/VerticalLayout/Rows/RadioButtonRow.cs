namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows
{
    /// <summary>
    /// A property-grid row with radio options as child rows (see
    /// <see cref="RowBuilder.CreatePropertyGridRadioRow"/>). The row itself keeps its own value
    /// cells; <see cref="RadioButtonRowController"/> reads and sets the checked options.
    /// </summary>
    public class RadioButtonRow : Row
    {
        private readonly RadioOptionSet _optionSet;

        internal RadioButtonRow(ICellFactory cellFactory)
            : base(cellFactory)
        {
            _optionSet = new RadioOptionSet(this);
        }

        internal RadioOptionSet OptionSet
        {
            get { return _optionSet; }
        }
    }
}
