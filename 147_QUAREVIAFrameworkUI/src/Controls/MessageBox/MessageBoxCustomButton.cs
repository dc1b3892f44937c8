namespace QUAREVIA.Framework.UI.Controls.MessageBox
{
    /// <summary>
    /// A button of a message box with its own caption, standing for one <see cref="DialogResult"/>.
    /// </summary>
    public class MessageBoxCustomButton
    {
        /// <summary>
        /// Creates a button captioned <paramref name="text"/> that answers <paramref name="result"/>.
        /// </summary>
        public MessageBoxCustomButton(DialogResult result, string text)
        {
            Result = result;
            Text = text;
        }

        /// <summary>Gets the answer of the button.</summary>
        public DialogResult Result { get; private set; }

        /// <summary>Gets the caption of the button.</summary>
        public string Text { get; private set; }
    }
}
