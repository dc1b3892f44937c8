using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.MessageBox
{
    /// <summary>
    /// Everything a <see cref="MessageBoxDialog"/> shows: caption, text, icon, buttons, an
    /// optional text entry and an optional control of the caller's.
    /// </summary>
    public class MessageBoxCustomDialog
    {
        /// <summary>Creates an empty description.</summary>
        public MessageBoxCustomDialog()
        {
            Buttons = new MessageBoxCustomButton[0];
            DefaultButton = DialogResult.None;
            EscapeButton = DialogResult.None;
        }

        /// <summary>Gets or sets the window caption.</summary>
        public string Caption { get; set; }

        /// <summary>Gets or sets the message text.</summary>
        public string Text { get; set; }

        /// <summary>Gets or sets the icon beside the text (none when null).</summary>
        public Icon Icon { get; set; }

        /// <summary>Gets or sets the buttons, from left to right.</summary>
        public MessageBoxCustomButton[] Buttons { get; set; }

        /// <summary>Gets or sets the answer of the button that Enter presses and that has the focus first.</summary>
        public DialogResult DefaultButton { get; set; }

        /// <summary>Gets or sets the answer given by Escape and by closing the window.</summary>
        public DialogResult EscapeButton { get; set; }

        /// <summary>Gets or sets whether a text entry is shown under the text.</summary>
        public bool ToShowTextEntry { get; set; }

        /// <summary>Gets or sets the initial text of the entry.</summary>
        public string EntryText { get; set; }

        /// <summary>Gets or sets a control shown under the text and the entry (none when null).</summary>
        public Control CustomControl { get; set; }

        /// <summary>Gets or sets the client width the box should have (0 for the default width).</summary>
        public int ProposedClientWidth { get; set; }

        /// <summary>Gets or sets whether the box shows a button in the task bar.</summary>
        internal bool ShowInTaskbar { get; set; }

        /// <summary>Gets or sets how long the box waits for an answer before it closes with
        /// <see cref="DialogResult.None"/> (no limit when zero).</summary>
        internal System.TimeSpan Timeout { get; set; }

        /// <summary>Gets or sets whether the box appears as a toast at the bottom right of the screen.</summary>
        internal bool IsToast { get; set; }
    }
}
