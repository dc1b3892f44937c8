/*
 * Builds the window top to bottom with a running `top` offset that each row advances, then uses
 * the final offset as the client height. Result starts as the escape answer and changes only on a
 * button click, Escape or the timeout, so closing by the title bar or by Close() from outside
 * returns the escape answer. The timeout timer is created here but started in OnShown, so the
 * countdown runs from the moment the window appears. The caller's custom control is taken out of
 * Controls before disposal so it outlives the form.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.Theming;
using QUAREVIA.Framework.UI.Controls.Types;

using MessageBoxResult = QUAREVIA.Framework.UI.Controls.MessageBox.DialogResult;

namespace QUAREVIA.Framework.UI.Controls.MessageBox
{
    /// <summary>
    /// The window of a framework message box, laid out from a <see cref="MessageBoxCustomDialog"/>:
    /// icon and text at the top, then the optional entry and custom control, then the buttons
    /// right-aligned at the bottom.
    /// </summary>
    internal sealed class MessageBoxForm : Form
    {
        /// <summary>
        /// Layout sizes in pixels; AutoScaleMode is None below, so these numbers are used unscaled.
        /// </summary>
        private const int MARGIN = 12;
        private const int DEFAULT_CLIENT_WIDTH = 360;
        private const int BUTTON_WIDTH = 80;
        private const int BUTTON_HEIGHT = 24;
        private const int BUTTON_SPACING = 8;

        private readonly MessageBoxCustomDialog _description;
        private readonly System.Windows.Forms.TextBox _entry;
        private readonly Timer _timeoutTimer;

        /// <summary>
        /// Creates the window of <paramref name="description"/>.
        /// </summary>
        internal MessageBoxForm(MessageBoxCustomDialog description)
        {
            _description = description;
            // Starting with the escape answer makes every close that is not a button click, Escape
            // or the timeout report the escape answer.
            Result = description.EscapeButton;

            Text = description.Caption ?? string.Empty;
            FormBorderStyle = description.IsToast ? FormBorderStyle.FixedToolWindow : FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            // A toast always gets a task bar button, whatever ShowInTaskbar says, and stays on top
            // because it is shown without an owner.
            ShowInTaskbar = description.ShowInTaskbar || description.IsToast;
            TopMost = description.IsToast;
            // KeyPreview lets OnKeyDown see Escape even while a button or the entry has the focus.
            KeyPreview = true;
            BackColor = DefaultColors.BACKGROUND_FLAT_COLOR;
            Font = SystemFonts.MessageBoxFont;
            AutoScaleMode = AutoScaleMode.None;

            // A ProposedClientWidth of zero or less falls back to 360.
            int clientWidth = description.ProposedClientWidth > 0 ? description.ProposedClientWidth : DEFAULT_CLIENT_WIDTH;
            int top = MARGIN;
            int textLeft = MARGIN;

            if (description.Icon != null)
            {
                var iconBox = new PictureBox
                {
                    Image = description.Icon.ToBitmap(),
                    SizeMode = PictureBoxSizeMode.StretchImage,
                    Bounds = new Rectangle(MARGIN, MARGIN, 32, 32)
                };
                Controls.Add(iconBox);
                // With an icon the text column starts at 12 + 32 + 12 = 56; without one it starts
                // at 12.
                textLeft = MARGIN + 32 + MARGIN;
            }

            // Example: 360 wide with an icon gives 360 - 56 - 12 = 292 pixels for the text, the
            // entry and the custom control.
            int textWidth = clientWidth - textLeft - MARGIN;
            string text = description.Text ?? string.Empty;
            // Measures the wrapped text height within textWidth; NoPrefix keeps '&' literal,
            // matching UseMnemonic = false on the label.
            Size labelSize = TextRenderer.MeasureText(text, Font, new Size(textWidth, int.MaxValue),
                TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
            // The label is sized by hand to the measured height plus 2 pixels, since AutoSize is
            // off.
            var label = new Label
            {
                AutoSize = false,
                Size = new Size(textWidth, labelSize.Height + 2),
                Text = text,
                ForeColor = DefaultColors.TEXT_GLOBAL_COLOR,
                Location = new Point(textLeft, top),
                UseMnemonic = false
            };
            Controls.Add(label);
            // The row is as tall as the taller of text and icon, so a one-line message beside the
            // icon still advances 32 + 12 pixels.
            top += Math.Max(labelSize.Height, description.Icon != null ? 32 : 0) + MARGIN;

            if (description.ToShowTextEntry)
            {
                _entry = new System.Windows.Forms.TextBox
                {
                    Text = description.EntryText ?? string.Empty,
                    Bounds = new Rectangle(textLeft, top, clientWidth - textLeft - MARGIN, 22)
                };
                Controls.Add(_entry);
                top = _entry.Bottom + MARGIN;
            }

            if (description.CustomControl != null)
            {
                // Only location and width are set; the control keeps its own height, and its
                // Bottom decides where the buttons go.
                Control custom = description.CustomControl;
                custom.Location = new Point(textLeft, top);
                custom.Width = clientWidth - textLeft - MARGIN;
                Controls.Add(custom);
                top = custom.Bottom + MARGIN;
            }

            // Null Buttons is treated as no buttons.
            MessageBoxCustomButton[] buttons = description.Buttons ?? new MessageBoxCustomButton[0];
            // Right-aligns the button row. Example: two buttons at width 360 give 360 - 12 - 160 -
            // 8 = 180, so buttons sit at 180 and 268 and end at 348. The Math.Max call stops zero
            // buttons from subtracting a negative gap.
            int left = clientWidth - MARGIN - buttons.Length * BUTTON_WIDTH - Math.Max(0, buttons.Length - 1) * BUTTON_SPACING;
            foreach (MessageBoxCustomButton buttonDescription in buttons)
            {
                // Tag carries the button's answer, which onButtonClick reads back.
                var button = new Button.Button
                {
                    Text = buttonDescription.Text,
                    AutoHeight = false,
                    Appearance = AppearanceStyle.Flat,
                    Bounds = new Rectangle(left, top, BUTTON_WIDTH, BUTTON_HEIGHT),
                    Tag = buttonDescription.Result
                };
                button.Click += onButtonClick;
                Controls.Add(button);
                // If several buttons share the default answer, the last one becomes AcceptButton;
                // if none matches, no button is the accept button or gets the first focus.
                if (buttonDescription.Result == description.DefaultButton)
                {
                    AcceptButton = button;
                    ActiveControl = button;
                }
                left += BUTTON_WIDTH + BUTTON_SPACING;
            }
            // Without buttons (an information toast) no button row is added and the window ends
            // below the text.
            if (buttons.Length > 0)
            {
                top += BUTTON_HEIGHT + MARGIN;
            }

            ClientSize = new Size(clientWidth, top);
            // The entry takes the first focus over the default button, so typing goes straight
            // into it.
            if (_entry != null)
            {
                ActiveControl = _entry;
            }

            if (description.IsToast)
            {
                StartPosition = FormStartPosition.Manual;
                Rectangle area = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
                // Width and Height are read after ClientSize is set, so the whole frame lands 12
                // pixels inside the primary screen's working area corner.
                Location = new Point(area.Right - Width - MARGIN, area.Bottom - Height - MARGIN);
            }
            else
            {
                StartPosition = FormStartPosition.CenterParent;
            }

            if (description.Timeout > TimeSpan.Zero)
            {
                // The cast is capped at int.MaxValue because Timer.Interval is an int.
                _timeoutTimer = new Timer { Interval = (int)Math.Min(int.MaxValue, description.Timeout.TotalMilliseconds) };
                _timeoutTimer.Tick += onTimeout;
            }
        }

        /// <summary>
        /// Gets the answer: the clicked button's, or the escape answer when the box was closed
        /// otherwise.
        /// </summary>
        internal MessageBoxResult Result { get; private set; }

        /// <summary>
        /// Gets the text of the entry (the initial text when there is no entry).
        /// </summary>
        internal string EntryText
        {
            // Without an entry the caller's initial text is returned unchanged.
            get { return _entry != null ? _entry.Text : _description.EntryText; }
        }

        /// <inheritdoc/>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Starting the timer here, not in the constructor, keeps time spent before the window
            // appears out of the timeout.
            if (_timeoutTimer != null)
            {
                _timeoutTimer.Start();
            }
        }

        /// <summary>
        /// Escape closes the box with the escape answer.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Result = _description.EscapeButton;
                e.Handled = true;
                Close();
                return;
            }
            base.OnKeyDown(e);
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _timeoutTimer != null)
            {
                _timeoutTimer.Dispose();
            }
            // The caller's control belongs to the caller; it is taken out so it is not disposed here.
            if (disposing && _description.CustomControl != null && Controls.Contains(_description.CustomControl))
            {
                Controls.Remove(_description.CustomControl);
            }
            base.Dispose(disposing);
        }

        private void onButtonClick(object sender, EventArgs e)
        {
            // Unboxes the answer stored in the clicked button's Tag.
            Result = (MessageBoxResult)((Control)sender).Tag;
            Close();
        }

        private void onTimeout(object sender, EventArgs e)
        {
            // Stopped first so no second tick can fire while the window closes.
            _timeoutTimer.Stop();
            Result = MessageBoxResult.None;
            Close();
        }
    }
}
