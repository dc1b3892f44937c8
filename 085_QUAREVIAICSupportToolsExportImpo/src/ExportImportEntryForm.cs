/*
 * A wizard form that opens on an entry page for choosing between import and export, then hands
 * page navigation to a PagesAndComponentsManager that shares this form's data source. When the
 * user moves on from the entry page, the two "all settings" choices start a separate wizard
 * through ExportImportManager, and this form closes if that call returns true. Every other page
 * change goes through the manager's SwitchState, and the new page control comes from the manager.
 * After each change, the title, the manage button's visibility and the F1 help ID all follow the
 * manager's current state type.
 */
namespace QUAREVIA.ICSupportTools.ExportImport
{
    using System;
    using System.Windows.Forms;
    using QUAREVIA.ICSupportTools.Controls.Wizard;
    using QUAREVIA.ICSupportTools.ExportImport.Export;
    using QUAREVIA.ICSupportTools.ExportImport.Import;
    using QUAREVIA.Framework.UI.Controls.Button;

    /// <summary>
    /// This is a container for export and import pages.
    /// </summary>
    public partial class ExportImportEntryForm : WizardForm
    {
        private const ulong HELP_ID = 99520U + 52117U;

        /// <summary>
        /// Shared with the manager. This form also uses it to save pages, launch help and show the
        /// change info dialog.
        /// </summary>
        private readonly ExportImportDataSource _dataSource;
        private PagesAndComponentsManager _manager;

        /// <summary>
        /// Default constructor.
        /// </summary> 
        public ExportImportEntryForm()
        {
            InitializeComponent();

            // The data source is created before the manager because the manager receives it, and
            // the first page shown is whichever one the manager reports as current.
            _dataSource = new ExportImportDataSource();
            _manager = new PagesAndComponentsManager(this, _dataSource);
            SetCurrentPageControl(_manager.GetCurrentPageControl());

            // Cancel and Finish both just close the form, with no extra handling in this class.
            _cancelButton.Click += (s, e) => Close();
            _finishButton.Click += (s, e) => Close();
        }

        /// <summary>
        /// Adjusts visual layout when wizard buttons positions changed.
        /// </summary>
        protected override void UpdateControlButtons()
        {
            base.UpdateControlButtons();

            // Runs after the base layout so it reads the contact support button's updated
            // position, then puts this button 2 pixels to its right.
            _manageExistingComponentsButton.Left =
                ContactSupportButton.Left + ContactSupportButton.Width + 2;
        }

        /// <summary>
        /// Initiates wizard internal processes when current wizard page is changing.
        /// </summary>
        /// <param name="args">An object that contains the event data.</param>
        protected override void OnCurrentPageChanging(WizardCurrentPageChangingEventArgs args)
        {
            base.OnCurrentPageChanging(args);

            // Only the entry page has SelectedAction. On any other page the cast gives null and
            // the action switch is skipped.
            var page = CurrentPageControl as ExportImportEntryPageControl;
            if (page != null)
            {
                switch (page.SelectedAction)
                {
                    case ExportImportAction.ImportAll:
                        // If the import-all wizard returns false, this form stays open and the
                        // page change below still goes ahead.
                        if (ExportImportManager.Instance.StartImportOfAllSettingsWizard())
                            Close();
                        break;

                    case ExportImportAction.ExportAll:
                        // All pages are saved before the export-all wizard starts.
                        _dataSource.SaveAllPages();
                        if (ExportImportManager.Instance.StartExportOfAllSettingsWizard())
                            Close();
                        break;
                }
            }

            // If the base handler has already cancelled the change, the manager is not asked to
            // switch state.
            if (!args.Cancel)
            {
                // When SwitchState returns false the change is cancelled, so the current page
                // stays on screen.
                if (_manager.SwitchState(args.Direction))
                {
                    SetCurrentPageControl(_manager.GetCurrentPageControl());
                }
                else
                {
                    args.Cancel = true;
                }
            }
        }

        protected override void OnCurrentPageChanged(EventArgs args)
        {
            base.OnCurrentPageChanged(args);

            var stateType = _manager.GetWizardStateType();

            _manageExistingComponentsButton.Visible = stateType == WizardStateType.ExportImport;

            // State types other than the three listed leave the title unchanged.
            switch(stateType)
            {
                case WizardStateType.ExportImport:
                    Text = getFormTitle<ExportImportEntryForm>();
                    break;

                case WizardStateType.Export:
                    Text = getFormTitle<ExportPagesAndComponentsWizard>();
                    break;

                case WizardStateType.Import:
                    Text = getFormTitle<ImportPagesAndComponentsWizard>();
                    break;
            }
        }

        protected override void WndProc(ref Message message)
        {
            const int WM_HELP = 0x0053;
            // WM_HELP is the Windows message sent when F1 is pressed. Setting Result to 1 and
            // returning marks it as handled, so the base WndProc never sees it.
            if (message.Msg == WM_HELP)
            {
                int helpId = getHelpId();

                _dataSource.LaunchHelp(helpId);
                message.Result = (IntPtr)1;
                return;
            }

            base.WndProc(ref message);
        }

        private int getHelpId()
        {
            switch (_manager.GetWizardStateType())
            {
                case WizardStateType.ExportImport:
                    return 151637;

                case WizardStateType.Export:
                    return 151488;

                case WizardStateType.Import:
                    return 151476;
            }

            // Any state type not listed above gets int.MaxValue.
            return int.MaxValue;
        }

        private static string getFormTitle<T>()
            where T : Form
        {
            // "$this.Text" is the key under which the designer stores the form's own caption, so
            // this reads another wizard form's title without creating that form.
            var resourceManager = new System.Resources.ResourceManager(typeof(T));
            return resourceManager.GetString("$this.Text");
        }

        private void manageExistingComponentsButton_Click(object sender, EventArgs e)
        {
            _dataSource.ShowChangeInfoDialog(null);
        }
    }
}
