using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.MessageBox
{
    /// <summary>
    /// The client's message boxes: modal boxes with standard or custom buttons, in the framework
    /// look, and toasts that appear at the bottom right of the screen and close themselves after
    /// a while.
    /// </summary>
    public static class MessageBox
    {
        /// <summary>
        /// Shows a box with a standard button set; Enter presses the first button.
        /// </summary>
        public static DialogResult Show(IWin32Window owner, string text, string caption,
            MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(owner, text, caption, buttons, icon, DialogResult.None);
        }

        /// <summary>
        /// Shows a box with a standard button set and the given default button.
        /// </summary>
        public static DialogResult Show(IWin32Window owner, string text, string caption,
            MessageBoxButtons buttons, MessageBoxIcon icon, DialogResult defaultButton)
        {
            MessageBoxCustomButton[] customButtons = createButtons(buttons);
            return Show(owner, text, caption, customButtons, icon,
                defaultButton == DialogResult.None ? customButtons[0].Result : defaultButton,
                getEscapeResult(buttons), false);
        }

        /// <summary>
        /// Shows a box with two buttons of the caller's.
        /// </summary>
        public static DialogResult Show(IWin32Window owner, string text, string caption,
            MessageBoxCustomButton button1, MessageBoxCustomButton button2, MessageBoxIcon icon,
            DialogResult defaultButton, DialogResult escapeButton)
        {
            return Show(owner, text, caption, new[] { button1, button2 }, icon, defaultButton, escapeButton, false);
        }

        /// <summary>
        /// Shows a box with the caller's buttons.
        /// </summary>
        /// <param name="owner">Owner window (may be null).</param>
        /// <param name="text">Message text.</param>
        /// <param name="caption">Window caption.</param>
        /// <param name="buttons">Buttons from left to right.</param>
        /// <param name="icon">Icon beside the text.</param>
        /// <param name="defaultButton">Answer of the button Enter presses.</param>
        /// <param name="escapeButton">Answer of Escape and of closing the window.</param>
        /// <param name="showInTaskbar">Whether the box shows a button in the task bar.</param>
        public static DialogResult Show(IWin32Window owner, string text, string caption,
            MessageBoxCustomButton[] buttons, MessageBoxIcon icon, DialogResult defaultButton,
            DialogResult escapeButton, bool showInTaskbar)
        {
            var description = new MessageBoxCustomDialog
            {
                Caption = caption,
                Text = text,
                Icon = getIcon(icon),
                Buttons = buttons,
                DefaultButton = defaultButton,
                EscapeButton = escapeButton,
                ShowInTaskbar = showInTaskbar
            };

            using (var dialog = new MessageBoxDialog(description))
            {
                return dialog.Show(owner);
            }
        }

        /// <summary>
        /// Shows a toast at the bottom right of the screen and waits until it is answered or
        /// <paramref name="timeout"/> has passed (then the answer is <see cref="DialogResult.None"/>).
        /// Without buttons the toast only informs.
        /// </summary>
        public static DialogResult ShowToast(string text, string caption, MessageBoxButtons? buttons,
            MessageBoxIcon icon, TimeSpan timeout)
        {
            var description = new MessageBoxCustomDialog
            {
                Caption = caption,
                Text = text,
                Icon = getIcon(icon),
                Buttons = buttons.HasValue ? createButtons(buttons.Value) : new MessageBoxCustomButton[0],
                EscapeButton = DialogResult.None,
                IsToast = true,
                Timeout = timeout
            };
            if (buttons.HasValue)
            {
                description.DefaultButton = description.Buttons[0].Result;
            }

            using (var dialog = new MessageBoxDialog(description))
            {
                return dialog.Show(null);
            }
        }

        private static MessageBoxCustomButton[] createButtons(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    return new[] { new MessageBoxCustomButton(DialogResult.OK, "OK"), new MessageBoxCustomButton(DialogResult.Cancel, "Cancel") };
                case MessageBoxButtons.YesNo:
                    return new[] { new MessageBoxCustomButton(DialogResult.Yes, "Yes"), new MessageBoxCustomButton(DialogResult.No, "No") };
                default:
                    return new[] { new MessageBoxCustomButton(DialogResult.OK, "OK") };
            }
        }

        private static DialogResult getEscapeResult(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    return DialogResult.Cancel;
                case MessageBoxButtons.YesNo:
                    return DialogResult.No;
                default:
                    return DialogResult.OK;
            }
        }

        private static Icon getIcon(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error:
                    return SystemIcons.Error;
                case MessageBoxIcon.Warning:
                    return SystemIcons.Warning;
                case MessageBoxIcon.Exclamation:
                    return SystemIcons.Exclamation;
                default:
                    return SystemIcons.Question;
            }
        }
    }
}
