using System;
using System.ComponentModel;
using System.Windows.Forms;
using QUAREVIA.Framework.UI;
using QUAREVIA.ICSupportTools.Controls.Wizard;

namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
    /// <summary>
    /// Represents the wizard that exports pages and components.
    /// </summary>
    public class ExportPagesAndComponentsWizard : WizardForm
    {
        #region Private members

        /// <summary>
        /// Pages and components management class.
        /// </summary>
        private readonly ExportPagesAndComponentsManager _manager;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Help topic id handed to LaunchHelp when the help message arrives. Stored as ulong and
        /// narrowed to int at the call.
        /// </summary>
        internal const ulong HELP_ID = 151488;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportPagesAndComponentsWizard"/> class.
        /// </summary>
        public ExportPagesAndComponentsWizard()
        {
            InitializeComponent();

            ExportImportDataSource dataSource = new ExportImportDataSource();
            _manager = new ExportPagesAndComponentsManager(this, dataSource);
            // The manager must exist before this call, because the first page shown is the start
            // state's page.
            SetCurrentPageControl(_manager.GetCurrentPageControl());
            // Cancel and Finish both only close the form. No result is recorded here.
            _cancelButton.Click += (s, e) => Close();
            _finishButton.Click += (s, e) => Close();
        }

        /// <summary>
        /// Sets the guid of the associated PAC that will be re-exported.
        /// </summary>
        /// <param name="pacGuidString">The guid.</param>
        public void SetPacGuid(string pacGuidString)
        {
            _manager.EnablePacReExport(pacGuidString);
        }

        /// <summary>
        /// Performs after-switch wizard processing.
        /// </summary>
        /// <param name="args">The event data.</param>
        protected override void OnCurrentPageChanging(WizardCurrentPageChangingEventArgs args)
        {
            base.OnCurrentPageChanging(args);
            // A cancel from the base handler stops the switch before the manager moves. If the
            // manager refuses, the page change is cancelled so the shown page and the state stay
            // in step.
            if (!args.Cancel)
            {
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

        protected override void WndProc(ref Message message)
        {
            const int HelpMessageId = 0x0365;
            int messageId = message.Msg;
            // The help message is consumed here and not passed to the base procedure. A non-zero
            // Result marks it handled.
            if (messageId == HelpMessageId)
            {
                _manager.DataSource.LaunchHelp((int)HELP_ID);
                message.Result = new IntPtr(1);
                return;
            }
           
            base.WndProc(ref message);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ExportPagesAndComponentsWizard));
            ContentPanel.SuspendLayout();
            SuspendLayout();
            // 
            // ControlPanel
            // 
            resources.ApplyResources(ControlPanel, "ControlPanel");
            // 
            // ExportPagesAndComponentsWizard
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            Name = "ExportPagesAndComponentsWizard";
            ShowInTaskbar = false;
            Controls.SetChildIndex(ControlPanel, 0);
            Controls.SetChildIndex(ContentPanel, 0);
            ContentPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Indicates whether the Dispose method has been called.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
