/*
 * Shows a modal frame where the user enters a color theme name, and offers two warning boxes about
 * names. ShowDialog puts a ColorThemeNameSelector inside a WindowFrame. Its accept button only
 * starts validation, and the frame closes with OK once the normalized name passes the validator,
 * while cancel closes the frame directly. The entered text is returned through the ref parameter
 * after the frame closes, and both warning helpers go through showWarningMessageBox.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls;
using QUAREVIA.Framework.UI.Controls.TextBox;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.WindowFrame;
using MessageBoxes = QUAREVIA.Framework.UI.Controls.MessageBox;
using TextBoxValidator = QUAREVIA.Framework.UI.Controls.TextBox.TextBoxValidator;

namespace QUAREVIA.Market.UI.Accessories.Preferences
{
    internal static class SelectColorThemeNameDialog
    {
        private const string INVALID_NAME_BOX_MESSAGE_FORMAT = "\"{0}\" already exists.\nEvery name must be unique.";
        private const string INVALID_NAME_BOX_TITLE = "Invalid Color Theme Name";
        private const string MUST_HAVE_NAME_BOX_TITLE = "Must have a name!";
        private const string MUST_HAVE_NAME_BOX_MESSAGE = "Please provide a new name.";

        public static DialogResult ShowDialog(Point screenLocation, string title, AppearanceStyle buttonStyle,
                                              TextBoxValidator.ITextValidator
                                                  newColorThemeNameValidator,
                                              ref string colorThemeName)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(title, "title");
            QUAREVIAUtils.VerifyArgumentNotNull(newColorThemeNameValidator, "newColorThemeNameValidator");
            // The incoming name becomes the selector's starting text, so it must not be null.
            QUAREVIAUtils.VerifyArgumentNotNull(colorThemeName, "colorThemeName");

            using (
                WindowFrame selectColorThemeNameDialog = new WindowFrame())
            using (ColorThemeNameSelector colorThemeNameSelector = new ColorThemeNameSelector())
            {
                // Setting None stops the accept button from closing the frame by itself. The frame
                // closes on accept only inside the Accepted handler below, after validation, while
                // the cancel button still closes it directly.
                colorThemeNameSelector.AcceptButton.DialogResult = DialogResult.None;
                colorThemeNameSelector.CancelButton.DialogResult = DialogResult.Cancel;
                colorThemeNameSelector.ColorThemeName = colorThemeName;

                ButtonStyleUtils.ApplyButtonStyle(colorThemeNameSelector, buttonStyle);

                selectColorThemeNameDialog.SuspendLayout();
                selectColorThemeNameDialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                selectColorThemeNameDialog.MinimizeBox = false;
                selectColorThemeNameDialog.MaximizeBox = false;
                selectColorThemeNameDialog.Location = screenLocation;
                // With the Manual start position, the frame opens at screenLocation rather than at
                // a position the form chooses.
                selectColorThemeNameDialog.StartPosition = FormStartPosition.Manual;
                selectColorThemeNameDialog.Caption.Text = title;
                selectColorThemeNameDialog.GrapBarVisible = false;
                selectColorThemeNameDialog.AcceptButton = colorThemeNameSelector.AcceptButton;
                selectColorThemeNameDialog.CancelButton = colorThemeNameSelector.CancelButton;
                selectColorThemeNameDialog.PanelView.Controls.Add(colorThemeNameSelector);
                // The frame's view area is sized to match the selector, so the selector fits it
                // exactly.
                selectColorThemeNameDialog.ViewClientSize = colorThemeNameSelector.Size;
                selectColorThemeNameDialog.ShowInTaskbar = false;
                selectColorThemeNameDialog.ResumeLayout();

                EventHandler<EventArgs> windowFrameOnAccepted = (o, args) =>
                                                                    {
                                                                        // The normalized text is written back into the
                                                                        // selector before validation. The user sees the
                                                                        // exact text that was checked, and the caller
                                                                        // receives that same text.
                                                                        string normalized =
                                                                            newColorThemeNameValidator.Normalize(
                                                                                colorThemeNameSelector.
                                                                                    ColorThemeName);
                                                                        colorThemeNameSelector.ColorThemeName =
                                                                            normalized;

                                                                        if (!newColorThemeNameValidator.IsValid(
                                                                            normalized))
                                                                        {
                                                                            // If the name is invalid, the frame stays open with
                                                                            // its text kept, so the user can edit it and accept
                                                                            // again.
                                                                            ShowMustHaveNameMessageBox(
                                                                                selectColorThemeNameDialog);
                                                                        }
                                                                        else
                                                                        {
                                                                            // The result is set before closing, so ShowDialog
                                                                            // returns OK.
                                                                            selectColorThemeNameDialog.DialogResult =
                                                                                DialogResult.OK;
                                                                            selectColorThemeNameDialog.CloseFrame();
                                                                        }
                                                                    };

                colorThemeNameSelector.Accepted += windowFrameOnAccepted;
                DialogResult result;

                try
                {
                    result = selectColorThemeNameDialog.ShowDialog();
                }
                finally
                {
                    // The handler is removed in finally, so it is detached even if ShowDialog
                    // throws, before the using blocks dispose the selector.
                    colorThemeNameSelector.Accepted -= windowFrameOnAccepted;
                }

                // The selector's text is copied out whatever the result, so after Cancel the ref
                // parameter also holds the edited text. Callers tell the two cases apart by the
                // returned DialogResult.
                colorThemeName = colorThemeNameSelector.ColorThemeName;
                return result;
            }
        }

        public static void ShowInvalidNameMessageBox(IWin32Window owner, string colorThemeName)
        {
            // Null or empty names are rejected. For a name such as Dark, the message starts with
            // "Dark" already exists and then adds the line saying every name must be unique.
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(colorThemeName, "colorThemeName");
            string message = string.Format(INVALID_NAME_BOX_MESSAGE_FORMAT, colorThemeName);
            showWarningMessageBox(owner, INVALID_NAME_BOX_TITLE, message);
        }

        public static void ShowMustHaveNameMessageBox(IWin32Window owner)
        {
            showWarningMessageBox(owner, MUST_HAVE_NAME_BOX_TITLE, MUST_HAVE_NAME_BOX_MESSAGE);
        }

        private static void showWarningMessageBox(IWin32Window owner, string title, string message)
        {
            // Every warning needs an owner window, and the box shows a warning icon with only an
            // OK button.
            QUAREVIAUtils.VerifyArgumentNotNull(owner, "owner");

            MessageBoxes.MessageBox.Show(owner, message, title, MessageBoxes.MessageBoxButtons.OK,
                                         MessageBoxes.MessageBoxIcon.Warning,
                                         MessageBoxes.DialogResult.OK);
        }
    }
}
