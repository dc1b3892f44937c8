/*
 * Hosts the issue-report wizard as a modal dialog and uses a WizardManager to move between pages.
 * ExecuteCommand builds the form, attaches an IssueReportManager for the command, shows the
 * manager's first page, and returns the dialog result. Each page change first runs the base
 * handler; only if that does not cancel is the manager asked to switch state in the requested
 * direction. If the manager refuses, the change is cancelled and the current page stays.
 */
namespace QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard
{
    #region Using directives.

    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.UI.Controls.Utility;
    using QUAREVIA.ICSupportTools.Controls.Wizard;

    #endregion
    internal sealed class ReportIssueWizardForm : WizardForm
    {
        private WizardManager _manager;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;
        private System.Windows.Forms.LinkLabel _checkForUpdatesLink;
        private System.Windows.Forms.LinkLabel _helpLink;
        private DevExpress.XtraEditors.LabelControl _serialNumberLabel;

        /// <summary>
        /// Fills the header serial number from the context and removes both header links from the
        /// tab order, overriding the designer's TabStop setting.
        /// </summary>
        public ReportIssueWizardForm()
        {
            this.InitializeComponent();
            this._serialNumberLabel.Text = FileManagerContext.SerialNumber;

            _helpLink.TabStop = false;
            _checkForUpdatesLink.TabStop = false;
        }
        
        public static DialogResult ExecuteCommand(IssueReportCommand command)
        {
            Log.Info("Report an issue wizard started");
            var wizardForm = new ReportIssueWizardForm();
            // The manager must be assigned before the next line, which reads the first page from
            // it.
            wizardForm._manager = new IssueReportManager(wizardForm, command);
            wizardForm.SetCurrentPageControl(wizardForm._manager.GetCurrentPageControl());
            return wizardForm.ShowDialog();
        }

        /// <summary>
        /// Cancel if unable to switch
        /// </summary>
        /// <param name="args"></param>
        protected override void OnCurrentPageChanging(WizardCurrentPageChangingEventArgs args)
        {
            base.OnCurrentPageChanging(args);
            // A cancellation from the base handler is respected, and the manager state is then
            // left untouched.
            if(!args.Cancel)
            {
                // The page is swapped only after the manager has moved to its new state, so the
                // form and the manager stay in step.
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

        /// <summary>
        /// Various operations for a control mush be finished during OnLoad event 
        /// i.e. Handle must be created
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after base.OnLoad, when the window handle exists, so the dialog can be brought
            // to the front.
            FormUtil.ActivateForm(Handle);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportIssueWizardForm));
            this._checkForUpdatesLink = new System.Windows.Forms.LinkLabel();
            this._helpLink = new System.Windows.Forms.LinkLabel();
            this._serialNumberLabel = new DevExpress.XtraEditors.LabelControl();
            var _serialNumberCaptionLabel = new DevExpress.XtraEditors.LabelControl();
            var _seeAlsoLabel = new DevExpress.XtraEditors.LabelControl();
            var _headerPanel = new DevExpress.XtraEditors.PanelControl();
            this.ContentPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(_headerPanel)).BeginInit();
            _headerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ContentPanel
            // 
            this.ContentPanel.Controls.Add(_headerPanel);
            this.ContentPanel.Controls.SetChildIndex(_headerPanel, 0);
            this.ContentPanel.Controls.SetChildIndex(this.InnerContentPanel, 0);
            // 
            // ControlPanel
            // 
            resources.ApplyResources(this.ControlPanel, "ControlPanel");
            // 
            // _serialNumberCaptionLabel
            // 
            _serialNumberCaptionLabel.Appearance.BackColor = System.Drawing.Color.Transparent;
            _serialNumberCaptionLabel.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(_serialNumberCaptionLabel, "_serialNumberCaptionLabel");
            _serialNumberCaptionLabel.Name = "_serialNumberCaptionLabel";
            // 
            // _seeAlsoLabel
            // 
            resources.ApplyResources(_seeAlsoLabel, "_seeAlsoLabel");
            _seeAlsoLabel.Appearance.BackColor = System.Drawing.Color.Transparent;
            _seeAlsoLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            _seeAlsoLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            _seeAlsoLabel.Appearance.Options.UseBackColor = true;
            _seeAlsoLabel.Appearance.Options.UseFont = true;
            _seeAlsoLabel.Appearance.Options.UseForeColor = true;
            _seeAlsoLabel.Name = "_seeAlsoLabel";
            // 
            // _headerPanel
            // 
            _headerPanel.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(205)))), ((int)(((byte)(229)))));
            _headerPanel.Appearance.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(170)))), ((int)(((byte)(204)))));
            _headerPanel.Appearance.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            _headerPanel.Appearance.Options.UseBackColor = true;
            _headerPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            _headerPanel.Controls.Add(this._checkForUpdatesLink);
            _headerPanel.Controls.Add(this._helpLink);
            _headerPanel.Controls.Add(_seeAlsoLabel);
            _headerPanel.Controls.Add(this._serialNumberLabel);
            _headerPanel.Controls.Add(_serialNumberCaptionLabel);
            resources.ApplyResources(_headerPanel, "_headerPanel");
            _headerPanel.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            _headerPanel.LookAndFeel.UseDefaultLookAndFeel = false;
            _headerPanel.Name = "_headerPanel";
            // 
            // _checkForUpdatesLink
            // 
            resources.ApplyResources(this._checkForUpdatesLink, "_checkForUpdatesLink");
            this._checkForUpdatesLink.BackColor = System.Drawing.Color.Transparent;
            this._checkForUpdatesLink.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this._checkForUpdatesLink.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(50)))), ((int)(((byte)(203)))));
            this._checkForUpdatesLink.Name = "_checkForUpdatesLink";
            this._checkForUpdatesLink.TabStop = true;
            // 
            // _helpLink
            // 
            resources.ApplyResources(this._helpLink, "_helpLink");
            this._helpLink.BackColor = System.Drawing.Color.Transparent;
            this._helpLink.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this._helpLink.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(50)))), ((int)(((byte)(203)))));
            this._helpLink.Name = "_helpLink";
            this._helpLink.TabStop = true;
            // 
            // _serialNumberLabel
            // 
            this._serialNumberLabel.Appearance.BackColor = System.Drawing.Color.Transparent;
            this._serialNumberLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._serialNumberLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._serialNumberLabel.Appearance.Options.UseBackColor = true;
            this._serialNumberLabel.Appearance.Options.UseFont = true;
            this._serialNumberLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this._serialNumberLabel, "_serialNumberLabel");
            this._serialNumberLabel.Name = "_serialNumberLabel";
            // 
            // ReportIssueWizardForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.Name = "ReportIssueWizardForm";
            this.Controls.SetChildIndex(this.ControlPanel, 0);
            this.Controls.SetChildIndex(this.ContentPanel, 0);
            this.ContentPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(_headerPanel)).EndInit();
            _headerPanel.ResumeLayout(false);
            _headerPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
