using System;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Types;

namespace QUAREVIA.Framework.UI.Controls.TextBox
{
    /// <summary>
    /// The content of the dialog that asks for the name of a colour theme: a label, a text box and
    /// the OK and Cancel buttons. OK (or Enter) raises <see cref="Accepted"/>; closing the dialog is
    /// left to its owner.
    /// </summary>
    public class ColorThemeNameSelector : UserControl
    {
        private readonly TextEntryField _nameTextBox;
        private readonly Button.Button _acceptButton;
        private readonly Button.Button _cancelButton;

        /// <summary>
        /// Occurs when the user accepts the name.
        /// </summary>
        public event EventHandler<EventArgs> Accepted;

        /// <summary>
        /// Creates the selector.
        /// </summary>
        public ColorThemeNameSelector()
        {
            SuspendLayout();
            var label = new Label { Text = "Color theme name:", AutoSize = true, Location = new Point(10, 12) };
            _nameTextBox = new TextEntryField { Location = new Point(10, 32), Width = 260, MaxLength = 64 };
            _acceptButton = new Button.Button { Text = "OK", AutoHeight = false, Appearance = AppearanceStyle.Flat, Bounds = new Rectangle(110, 66, 76, 24) };
            _cancelButton = new Button.Button { Text = "Cancel", AutoHeight = false, Appearance = AppearanceStyle.Flat, Bounds = new Rectangle(194, 66, 76, 24) };
            _acceptButton.Click += onAcceptButtonClick;
            Controls.AddRange(new Control[] { label, _nameTextBox, _acceptButton, _cancelButton });
            Size = new Size(280, 100);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>Gets the OK button.</summary>
        public Button.Button AcceptButton
        {
            get { return _acceptButton; }
        }

        /// <summary>Gets the Cancel button.</summary>
        public Button.Button CancelButton
        {
            get { return _cancelButton; }
        }

        /// <summary>
        /// Gets or sets the name in the text box.
        /// </summary>
        public string ColorThemeName
        {
            get { return _nameTextBox.Text; }
            set { _nameTextBox.Text = value ?? string.Empty; }
        }

        private void onAcceptButtonClick(object sender, EventArgs e)
        {
            EventsHelper.InvokeEventHandler(Accepted, this, EventArgs.Empty);
        }
    }
}
