namespace QUAREVIA.Framework.UI.Controls.ComboBox
{
    /// <summary>
    /// An item of a framework drop-down list: a text, a value of the caller's and an optional
    /// separator line.
    /// </summary>
    public class ComboBoxItem
    {
        /// <summary>Creates an item without text.</summary>
        public ComboBoxItem()
        {
        }

        /// <summary>Creates an item showing <paramref name="text"/>.</summary>
        public ComboBoxItem(string text)
        {
            Text = text;
        }

        /// <summary>Gets or sets the text shown.</summary>
        public string Text { get; set; }

        /// <summary>Gets or sets a value of the caller's.</summary>
        public object Tag { get; set; }

        /// <summary>Gets or sets where the item draws a separator line.</summary>
        public SeparatorPosition Separator { get; set; }

        /// <summary>Returns the text, which the list shows.</summary>
        public override string ToString()
        {
            return Text ?? string.Empty;
        }
    }
}
