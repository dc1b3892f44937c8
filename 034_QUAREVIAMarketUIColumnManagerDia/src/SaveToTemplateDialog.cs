/*
 * Asks the user for a template name in a modal message box: a text entry prefilled with the
 * initial name and the warning control embedded below it. Show resets both properties, builds the
 * dialog settings, and hooks the warning control's link so a click records itself and closes the
 * dialog. On OK it copies the entered text into TemplateName. Callers read TemplateName and
 * IsOpenSavePageAsDialogLinkClicked after Show returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.MessageBox;
using QUAREVIA.Market.UI.ColumnManagerDialog.Properties;
using DialogResult = QUAREVIA.Framework.UI.Controls.MessageBox.DialogResult;

namespace QUAREVIA.Market.UI.ColumnManagerDialog
{
    public sealed
    class
    SaveToTemplateDialog
    {
        #region Public methods

        public
        DialogResult
        Show(
            string templateInitialName,
            IWin32Window owner )
        {
            // TemplateName starts as the initial name, so any result other than OK leaves the
            // caller with the name it passed in.
            TemplateName = templateInitialName;
            // Cleared on every call so a click from an earlier Show on the same instance does not
            // carry over.
            IsOpenSavePageAsDialogLinkClicked = false;

            var
            saveToTemplateWarningControl = new SaveToTemplateWarningControl();

            using ( var messageBoxDialog =
                        new MessageBoxDialog( createMessageBoxCustomDialog( templateInitialName, saveToTemplateWarningControl ) ) )
            {
                // The lambda captures messageBoxDialog so the link click can close the dialog
                // while it is running; TemplateName is then updated only if Show still reports OK.
                EventHandler<EventArgs>
                showSaveAsPageClickedEventHandler = ( e, args ) =>
                                                    {
                                                        IsOpenSavePageAsDialogLinkClicked = true;
                                                        messageBoxDialog.Close();
                                                    };

                saveToTemplateWarningControl.OpenSavePageAsDialog += showSaveAsPageClickedEventHandler;

                try
                {
                    var
                    dialogResult = messageBoxDialog.Show( owner );

                    // Cancel and Escape, which the settings map to Cancel, skip this and keep the
                    // initial name.
                    if ( dialogResult == DialogResult.OK )
                        TemplateName = messageBoxDialog.EntryText;

                    return
                    dialogResult;
                }
                finally
                {
                    // Runs even if Show throws, so the warning control never keeps a handler that
                    // refers to the disposed dialog.
                    saveToTemplateWarningControl.OpenSavePageAsDialog -= showSaveAsPageClickedEventHandler;
                }
            }
        }

        #endregion

        #region Public properties

        public
        string
        TemplateName
        { get; private set; }

        public
        bool
        IsOpenSavePageAsDialogLinkClicked
        { get; private set; }

        #endregion

        #region Private methods

        /// <summary>
        /// Sets up OK and Cancel buttons, with OK as the default and Escape mapped to Cancel, plus
        /// a question icon and a visible text entry prefilled with entryText.
        /// </summary>
        private static
        MessageBoxCustomDialog
        createMessageBoxCustomDialog( string entryText, SaveToTemplateWarningControl warningControl )
        {
            var
            saveToTemplateDialog = new MessageBoxCustomDialog
            {
                Buttons = new[]
                        {
                            new
                            MessageBoxCustomButton( DialogResult.OK    , @"OK"     ),
                            new
                            MessageBoxCustomButton( DialogResult.Cancel, @"Cancel" )
                        },
                Icon = SystemIcons.Question,
                EscapeButton = DialogResult.Cancel,
                Text = Resources.SaveToTemplateDialogText,
                Caption = Resources.SaveToTemplateDialogHeader,
                ToShowTextEntry = true,
                EntryText = entryText,
                CustomControl = warningControl,
                DefaultButton = DialogResult.OK,
                ProposedClientWidth = SAVE_TO_TEMPLATE_DIALOG_PROPOSED_WIDTH
            };

            return
            saveToTemplateDialog;
        }

        #endregion

        #region Constants

        /// <summary>
        /// Same as the 327-pixel designer width of SaveToTemplateWarningControl.
        /// </summary>
        private const int SAVE_TO_TEMPLATE_DIALOG_PROPOSED_WIDTH = 327;

        #endregion
    }
}
