/*
 * The entry page of the export/import wizard: four radio buttons for import all, import selected,
 * export all and export selected, with only the Next button shown. The designer places the buttons
 * in separate panels and checks export-all at start. A shared CheckedChanged handler unchecks the
 * other buttons whenever one becomes checked, and clicking a description label checks its button.
 * ExportImportEntryForm reads SelectedAction when the user leaves this page.
 */
namespace QUAREVIA.ICSupportTools.ExportImport
{
    using System;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.UI.Controls.RadioButton;
    using QUAREVIA.ICSupportTools.Controls.Wizard;
    using DevExpress.XtraEditors;

    /// <summary>
    /// Represents UI for selecting between import and export actions.
    /// </summary>
    internal partial class ExportImportEntryPageControl : WizardPageControl
    {
        /// <summary>
        /// Holds all four buttons so the handler can clear the others; the order of the array has
        /// no effect.
        /// </summary>
        private readonly RadioButton[] _radioButtons;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ExportImportEntryPageControl()
        {
            InitializeComponent();

            VisibleControlButtons = WizardControlButtons.Next;

            _radioButtons = new[]
                                {
                                    _importAllSettingsRadioButton,
                                    _selectPagesAndComponentsToImportRadioButton,
                                    _exportAllSettingsRadioButton,
                                    _selectPagesAndComponentsToExportRadioButton
                                };
        }

        /// <summary>
        /// Indicates what action should be performed.
        /// </summary>
        public ExportImportAction SelectedAction
        {
            get
            {
                // The checks run in a fixed order, and the first checked button decides the
                // result.
                if (_importAllSettingsRadioButton.Checked)
                    return ExportImportAction.ImportAll;
                if (_exportAllSettingsRadioButton.Checked)
                    return ExportImportAction.ExportAll;
                if (_selectPagesAndComponentsToImportRadioButton.Checked)
                    return ExportImportAction.ImportSelected;
                if (_selectPagesAndComponentsToExportRadioButton.Checked)
                    return ExportImportAction.ExportSelected;

                // If no button is checked, Verify is called with false and the getter still falls
                // back to ExportAll.
                QUAREVIAUtils.Verify(false, "No export/import action selected.");
                return ExportImportAction.ExportAll;
            }
        }

        private void radioButtonCheckedChanged(object sender, EventArgs e)
        {
            var radioButton = (RadioButton)sender;
            // Only the button that became checked acts. If clearing the others raises this handler
            // again, the Checked test ends it there, so there is no recursion.
            if (radioButton.Checked)
            {
                // make sure only one radio button is checked
                foreach (var rb in _radioButtons)
                {
                    if (!ReferenceEquals(rb, radioButton))
                        rb.Checked = false;
                }
            }
        }

        /// <summary>
        /// Checking the button here also runs radioButtonCheckedChanged, which clears the other
        /// three.
        /// </summary>
        private void labelImportAllDescriptionClick(object sender, EventArgs e)
        {
            _importAllSettingsRadioButton.Checked = true;
        }

        private void labelImportSelectedDescriptionClick(object sender, EventArgs e)
        {
            _selectPagesAndComponentsToImportRadioButton.Checked = true;
        }

        private void labelExportAllDescriptionClick(object sender, EventArgs e)
        {
            _exportAllSettingsRadioButton.Checked = true;
        }

        private void labelExportSelectedDescriptionClick(object sender, EventArgs e)
        {
            _selectPagesAndComponentsToExportRadioButton.Checked = true;
        }
    }
}
