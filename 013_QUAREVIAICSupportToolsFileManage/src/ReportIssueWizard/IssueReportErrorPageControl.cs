/*
 * Error page of the issue-report wizard. It shows the serial number from FileManagerContext and,
 * while collected data still exists on disk, a link to save that data elsewhere. Setting
 * DataFilePath re-evaluates whether the link is shown. Clicking the link copies the file to the
 * chosen location, deletes the original, remembers the new path and raises page completion. A copy
 * failure is logged and shown in a message box, and the stored path stays unchanged.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Controls.Wizard;
using QUAREVIA.ICSupportTools.FileManager.Properties;
using DevExpress.XtraEditors;
using VertAlignment = DevExpress.Utils.VertAlignment;
using WordWrap = DevExpress.Utils.WordWrap;

namespace QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard
{
    /// <summary>
    ///Summary description for IssueReportErrorPageControl
    ///</summary>
    internal class IssueReportErrorPageControl : ErrorPageControl
    {
        private string _dataFilePath;
        private IContainer components;

        #region Controls

        private LabelControl _serialNumberLabel;
        private LinkLabel _saveCollectedDataLink;

        #endregion

        public IssueReportErrorPageControl()
        {
            InitializeComponent();
            // Must run after InitializeComponent because it touches the link. With no path set
            // yet, the link starts hidden.
            updateSaveCollectedDataLinkVisibility();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Skipped at design time, so the designer never reads FileManagerContext.
            if (!DesignMode)
            {
                _serialNumberLabel.Text =
                    string.Format(Resource.SerialNumber, FileManagerContext.SerialNumber);
            }
        }

        /// <summary>
        /// Gets or sets path to collected data which will be saved to local disk.
        /// </summary>
        public string DataFilePath
        {
            [DebuggerStepThrough]
            get { return _dataFilePath; }
            set
            {
                _dataFilePath = value;
                updateSaveCollectedDataLinkVisibility();
            }
        }

        private void updateSaveCollectedDataLinkVisibility()
        {
            // File existence is checked on each call, so setting a path to a missing file also
            // hides the link.
            _saveCollectedDataLink.Visible = !string.IsNullOrEmpty(_dataFilePath) && File.Exists(_dataFilePath);
        }

        private void saveCollectedDataLinkLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var saveFileDialog = new SaveFileDialog
            {
                FileName = Path.GetFileName(_dataFilePath)
            };
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    File.Copy(_dataFilePath, saveFileDialog.FileName, true);
                    // Reached only after the copy succeeded. A copy exception skips the delete and
                    // the path update, so the original file remains where it was.
                    DirectoryUtil.TryDeleteFile(_dataFilePath);
                    _dataFilePath = saveFileDialog.FileName;
                    // The field is assigned directly rather than through the property, so link
                    // visibility is not recomputed after the move.
                    OnPageCompleted();
                }
                catch (Exception ex)
                {
                    Log.Warn(ex, "Failed to save the file to {0}.", saveFileDialog.FileName);
                    MessageBox.Show(string.Format(Resource.SaveFileErrorMessageFormat, saveFileDialog.FileName),
                                    "Error",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(IssueReportErrorPageControl));
            _serialNumberLabel = new LabelControl();
            _saveCollectedDataLink = new LinkLabel();
            ContentPanel.SuspendLayout();
            SuspendLayout();
            // 
            // ErrorDetailLabel
            // 
            ErrorDetailLabel.Appearance.Options.UseTextOptions = true;
            ErrorDetailLabel.Appearance.TextOptions.VAlignment = VertAlignment.Top;
            ErrorDetailLabel.Appearance.TextOptions.WordWrap = WordWrap.Wrap;
            resources.ApplyResources(ErrorDetailLabel, "ErrorDetailLabel");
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
            DetailsLabel.Appearance.TextOptions.VAlignment = VertAlignment.Top;
            DetailsLabel.Appearance.TextOptions.WordWrap = WordWrap.Wrap;
            resources.ApplyResources(DetailsLabel, "DetailsLabel");
            //
            // ContentPanel
            //
            ContentPanel.Controls.Add(_saveCollectedDataLink);
            ContentPanel.Controls.SetChildIndex(ErrorDetailLabel, 0);
            ContentPanel.Controls.SetChildIndex(_saveCollectedDataLink, 0);
            // 
            // _serialNumberLabel
            // 
            _serialNumberLabel.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            _serialNumberLabel.Appearance.ForeColor = Color.FromArgb(51, 51, 51);
            _serialNumberLabel.Appearance.Options.UseFont = true;
            _serialNumberLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(_serialNumberLabel, "_serialNumberLabel");
            _serialNumberLabel.Name = "_serialNumberLabel";
            // 
            // _saveCollectedDataLink
            // 
            resources.ApplyResources(_saveCollectedDataLink, "_saveCollectedDataLink");
            _saveCollectedDataLink.LinkBehavior = LinkBehavior.AlwaysUnderline;
            _saveCollectedDataLink.LinkColor = Color.FromArgb(39, 93, 159);
            _saveCollectedDataLink.Name = "_saveCollectedDataLink";
            _saveCollectedDataLink.TabStop = true;
            _saveCollectedDataLink.LinkClicked += saveCollectedDataLinkLinkClicked;
            // 
            // IssueReportErrorPageControl
            //
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_serialNumberLabel);
            MinimumSize = new Size(300, 162);
            Name = "IssueReportErrorPageControl";
            Controls.SetChildIndex(DetailsLabel, 0);
            Controls.SetChildIndex(CaptionLabel, 0);
            Controls.SetChildIndex(_serialNumberLabel, 0);
            ContentPanel.ResumeLayout(false);
            ContentPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
