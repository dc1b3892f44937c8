namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows
{
    /// <summary>
    /// A collapsible group row whose child rows are radio options (see
    /// <see cref="RowBuilder.CreatePropertyGridRadioGroup"/>).
    /// </summary>
    public class RadioButtonGroupRow : GroupRowBase
    {
        private readonly RadioOptionSet _optionSet;

        internal RadioButtonGroupRow(string caption)
            : base(caption)
        {
            _optionSet = new RadioOptionSet(this);
        }

        internal RadioOptionSet OptionSet
        {
            get { return _optionSet; }
        }
    }
}
