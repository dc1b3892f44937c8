/*
 * Final page of the wizard. It reports the result of an issue report or of a settings export or
 * import. When a file was written, it offers a link that opens Explorer with that file selected.
 * The owner calls SetLocalFilePath after the operation, which fills the caption and path labels
 * and shows or hides the panel holding the path label and the link. The link handler reads the
 * path back from the path label, so that label's text is the state the two methods share.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.ICSupportTools.Controls.Wizard;
using DevExpress.XtraEditors;

namespace QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard
{
    /// <summary>
    ///Summary description for FinishPageControl
    ///</summary>
    internal class FinishPageControl : BaseReportIssuePageControl
    {
        private IContainer components;

        #region Controls

        private LabelControl _localFilePathLabel;
        private LinkLabel _launchExplorerWindowLink;
        private LabelControl _filePathCaptionLabel;
        private Panel _fileDetailsPanel;

        #endregion

        public FinishPageControl()
        {
            InitializeComponent();
            VisibleControlButtons = WizardControlButtons.Finish;
        }

        /// <summary>
        /// Sets local file path value.
        /// </summary>
        /// <param name="operation">
        /// Performed operation.
        /// </param>
        /// <param name="path">
        /// Local path to save archive.
        /// If <see langword="null"/> or <see cref="string.Empty"/> specified
        /// the file details block is hidden.
        /// </param>
        public void SetLocalFilePath(Operation operation, string path)
        {
            // An operation outside these three cases leaves the labels and the panel as the
            // designer or an earlier call left them.
            switch (operation)
            {
                case Operation.ReportIssue:
                {
                    if (string.IsNullOrEmpty(path))
                    {
                        _filePathCaptionLabel.Text = Properties.Resource.IssueReportedSuccessfully;
                        _fileDetailsPanel.Visible = false;
                    }
                    else
                    {
                        // FileSavedAt gets the file name as argument 0 and the folder as argument
                        // 1. For example, C:\Reports\log.zip gives log.zip and C:\Reports.
                        _filePathCaptionLabel.Text = string.Format(Properties.Resource.FileSavedAt, System.IO.Path.GetFileName(path), System.IO.Path.GetDirectoryName(path));
                        _localFilePathLabel.Text = path;
                        _fileDetailsPanel.Visible = true;
                    }
                    break;
                }
                case Operation.ExportSettings:
                {
                    // Unlike ReportIssue, an empty path here leaves the caption text unchanged and
                    // only hides the panel.
                    if (string.IsNullOrEmpty(path))
                    {
                        _fileDetailsPanel.Visible = false;
                    }
                    else
                    {
                        _filePathCaptionLabel.Text = string.Format(Properties.Resource.SettingsExportedSuccessfully, path);
                        _localFilePathLabel.Text = path;
                        _fileDetailsPanel.Visible = true;
                    }
                    break;
                }
                case Operation.ImportSettings:
                {
                    // Import names the file in its caption and hides the file details block.
                    _filePathCaptionLabel.Text = string.Format(Properties.Resource.SettingsImportedSuccessfully, path);
                    _fileDetailsPanel.Visible = false;
                    break;
                }
            }
        }

        private void launchExplorerWindowLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The /select, switch opens the containing folder with the file highlighted. The link
            // sits inside the details panel, and SetLocalFilePath shows that panel only after
            // writing a non-empty path into this label.
            Process.Start("explorer", string.Format("/select,{0}", _localFilePathLabel.Text));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The caption label goes in row 0 and the details panel in row 1 of a table layout placed
        /// in the inherited ContentPanel. The table is a local variable, not a field.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(FinishPageControl));
            _fileDetailsPanel = new Panel();
            _localFilePathLabel = new LabelControl();
            _launchExplorerWindowLink = new LinkLabel();
            _filePathCaptionLabel = new LabelControl();
            TableLayoutPanel _tableLayoutPanel = new TableLayoutPanel();
            ContentPanel.SuspendLayout();
            _tableLayoutPanel.SuspendLayout();
            _fileDetailsPanel.SuspendLayout();
            SuspendLayout();
            //
            // CaptionLabel
            //
            CaptionLabel.Appearance.Font = new Font("Arial", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            CaptionLabel.Appearance.ForeColor = Color.FromArgb(51, 51, 51);
            CaptionLabel.Appearance.Options.UseFont = true;
            CaptionLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(CaptionLabel, "CaptionLabel");
            // 
            // DetailsLabel
            // 
            DetailsLabel.Appearance.ForeColor = Color.FromArgb(51, 51, 51);
            DetailsLabel.Appearance.Options.UseForeColor = true;
            DetailsLabel.Appearance.Options.UseTextOptions = true;
            DetailsLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            DetailsLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(DetailsLabel, "DetailsLabel");
            // 
            // ContentPanel
            //
            ContentPanel.Controls.Add(_tableLayoutPanel);
            //
            // _tableLayoutPanel
            //
            resources.ApplyResources(_tableLayoutPanel, "_tableLayoutPanel");
            _tableLayoutPanel.Controls.Add(_fileDetailsPanel, 0, 1);
            _tableLayoutPanel.Controls.Add(_filePathCaptionLabel, 0, 0);
            _tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _fileDetailsPanel
            // 
            _fileDetailsPanel.Controls.Add(_localFilePathLabel);
            _fileDetailsPanel.Controls.Add(_launchExplorerWindowLink);
            resources.ApplyResources(_fileDetailsPanel, "_fileDetailsPanel");
            _fileDetailsPanel.Name = "_fileDetailsPanel";
            // 
            // _localFilePathLabel
            //
            resources.ApplyResources(_localFilePathLabel, "_localFilePathLabel");
            _localFilePathLabel.Appearance.ForeColor = Color.FromArgb(51, 51, 51);
            _localFilePathLabel.Appearance.Options.UseForeColor = true;
            _localFilePathLabel.Appearance.Options.UseTextOptions = true;
            _localFilePathLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            _localFilePathLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            _localFilePathLabel.Name = "_localFilePathLabel";
            // 
            // _launchExplorerWindowLink
            // 
            resources.ApplyResources(_launchExplorerWindowLink, "_launchExplorerWindowLink");
            _launchExplorerWindowLink.LinkBehavior = LinkBehavior.AlwaysUnderline;
            _launchExplorerWindowLink.LinkColor = Color.FromArgb(39, 93, 159);
            _launchExplorerWindowLink.Name = "_launchExplorerWindowLink";
            _launchExplorerWindowLink.TabStop = true;
            _launchExplorerWindowLink.VisitedLinkColor = Color.FromArgb(51, 102, 204);
            _launchExplorerWindowLink.LinkClicked += launchExplorerWindowLinkClicked;
            _filePathCaptionLabel.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            _filePathCaptionLabel.Appearance.ForeColor = Color.FromArgb(51, 51, 51);
            _filePathCaptionLabel.Appearance.Options.UseFont = true;
            _filePathCaptionLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(_filePathCaptionLabel, "_filePathCaptionLabel");
            _filePathCaptionLabel.Name = "_filePathCaptionLabel";
            // 
            // FinishPageControl
            //
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            MinimumSize = new Size(305, 185);
            Name = "FinishPageControl";
            Controls.SetChildIndex(DetailsLabel, 0);
            Controls.SetChildIndex(CaptionLabel, 0);
            ContentPanel.ResumeLayout(false);
            _tableLayoutPanel.ResumeLayout(false);
            _tableLayoutPanel.PerformLayout();
            _fileDetailsPanel.ResumeLayout(false);
            _fileDetailsPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

    }
}
