/*
 * Wizard page where the user chooses how collected data is delivered: transferred to the CE center
 * or saved as a file on local disk. The path box and Browse button are enabled only while the
 * save-to-disk option is checked; this is refreshed on construction and on each change of that
 * radio button. ValidatePage first defers to the base check. Then, for transfer, it tries to
 * initialize the CE environment, and for a local save it proves the chosen path can be written.
 * Either failure shows a message box and returns false.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.TextBox.TextBoxValidator;
using QUAREVIA.ICSupportTools.FileManager.Properties;
using Button = QUAREVIA.Framework.UI.Controls.Button.Button;
using RadioButton = QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton;
using QUAREVIA.Framework.UI.Controls.Types;
using TextBox = QUAREVIA.Framework.UI.Controls.TextBox.TextBox;
using DevExpress.XtraEditors;
using System.IO;
using System.Drawing;
namespace QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard
{
    /// <summary>
    ///Summary description for ReadyToCollectPageControl
    ///</summary>
    internal class ReadyToCollectPageControl : BaseReportIssuePageControl
    {
        private IContainer components;

        #region Controls
        private TextBox _localPathTextBox;
        private RadioButton _saveToDiskRadioButton;
        private Button _browseButton;
        private RadioButton _transferToCeRadioButton;
        #endregion

        public ReadyToCollectPageControl()
        {
            InitializeComponent();
            // Transfer is checked by default in InitializeComponent, so the page starts with the
            // path box and Browse button disabled.
            updateControlsEnabledState();
        }

        public string LocalFilePath
        {
            [DebuggerStepThrough]
            get { return _localPathTextBox.Text; }
            [DebuggerStepThrough]
            set { _localPathTextBox.Text = value; }
        }

        public DeliveryMethod DeliveryMethod
        {
            // Transfer takes precedence if both options report checked. With neither checked,
            // Verify reports the state and TransferToCE is returned as a fallback.
            get
            {
                if (_transferToCeRadioButton.Checked)
                {
                    return DeliveryMethod.TransferToCE;
                }
                else if (_saveToDiskRadioButton.Checked)
                {
                    return DeliveryMethod.SaveOnLocalDisk;
                }
                else
                {
                    QUAREVIAUtils.Verify(false, "Delivery method is not chosen.");
                    return DeliveryMethod.TransferToCE;
                }
            }
        }

        public override bool ValidatePage()
        {
            if (!base.ValidatePage())
                return false;

            switch (DeliveryMethod)
            {
                case DeliveryMethod.TransferToCE:
                {
                    return checkCeCenterAvailability();
                }
                case DeliveryMethod.SaveOnLocalDisk:
                {
                    return checkLocalFilePathAvailability();
                }
                default:
                {
                    QUAREVIAUtils.Verify(false, "Unknown delivery method: {0}.", DeliveryMethod);
                    // Returning true lets an unknown method pass validation after Verify has
                    // reported it.
                    return true;
                }
            }
        }

        private void radioButtonSaveToDiskCheckedChanged(object sender, EventArgs e)
        {
            updateControlsEnabledState();
        }

        private void updateControlsEnabledState()
        {
            // Only the enabled state changes; a typed path is kept while transfer is selected.
            _localPathTextBox.Enabled = _saveToDiskRadioButton.Checked;
            _browseButton.Enabled = _saveToDiskRadioButton.Checked;
        }

        private void browseButtonClick(object sender, EventArgs e)
        {
            try
            {
                // Path.GetDirectoryName and Path.GetFileName throw ArgumentException or
                // PathTooLongException on malformed text. The catches below turn either one into a
                // warning instead of opening the dialog.
                var saveFileDialog = new SaveFileDialog
                {
                    Filter = Settings.Default.FilterZipFiles,
                    InitialDirectory = Path.GetDirectoryName(_localPathTextBox.Text),
                    FileName = Path.GetFileName(_localPathTextBox.Text)
                };
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    _localPathTextBox.Text = saveFileDialog.FileName;
                }
            }
            catch (PathTooLongException ex)
            {
                MessageBox.Show(ex.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (ArgumentException ex)
            {
                MessageBox.Show(ex.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private bool checkLocalFilePathAvailability()
        {
            string filePath = LocalFilePath;
            bool fileExist = File.Exists(filePath);
            // Overwriting an existing file needs explicit confirmation, and answering No keeps the
            // user on this page.
            if (fileExist &&
                MessageBox.Show(Resource.FileAlreadyExistsWarningMessage, "Warning",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
            {
                return false;
            }
            try
            {
                // Creating and closing the file proves the path is writable; an invalid path or
                // denied access shows a warning and keeps the wizard on this page.
                using (File.Create(filePath))
                {
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                // The probe file is removed only when this method created it. A pre-existing file
                // the user agreed to overwrite is left in place, now truncated to zero bytes by
                // File.Create.
                if (!fileExist && File.Exists(filePath))
                    File.Delete(filePath);
            }
            return true;
        }

        private static bool checkCeCenterAvailability()
        {
            try
            {
                // Initialization doubles as a connectivity check; any exception is logged and
                // shown, and the wizard stays on this page.
                CEEnvironment.Initialize(FileManagerContext.SerialNumber, FileManagerContext.TempPath);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to connect to CE center.");
                MessageBox.Show(Resource.CeCenterConnectionFailed, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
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
        /// No TextValidator is attached to the path box; its text is checked in
        /// checkLocalFilePathAvailability.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ReadyToCollectPageControl));
            _transferToCeRadioButton = new RadioButton();
            _saveToDiskRadioButton = new RadioButton();
            _localPathTextBox = new TextBox();
            _browseButton = new Button();
            ContentPanel.SuspendLayout();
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
            ContentPanel.Controls.Add(_browseButton);
            ContentPanel.Controls.Add(_transferToCeRadioButton);
            ContentPanel.Controls.Add(_localPathTextBox);
            ContentPanel.Controls.Add(_saveToDiskRadioButton);
            //
            // _transferToCeRadioButton
            //
            resources.ApplyResources(_transferToCeRadioButton, "_transferToCeRadioButton");
            _transferToCeRadioButton.Checked = true;
            _transferToCeRadioButton.FocusRectangleColor = Color.FromArgb(119, 119, 119);
            _transferToCeRadioButton.FocusTextColor = Color.FromArgb(51, 51, 51);
            _transferToCeRadioButton.Name = "_transferToCeRadioButton";
            _transferToCeRadioButton.TabStop = true;
            _transferToCeRadioButton.UseVisualStyleBackColor = true;
            //
            // _saveToDiskRadioButton
            //
            resources.ApplyResources(_saveToDiskRadioButton, "_saveToDiskRadioButton");
            _saveToDiskRadioButton.FocusRectangleColor = Color.FromArgb(119, 119, 119);
            _saveToDiskRadioButton.FocusTextColor = Color.FromArgb(51, 51, 51);
            _saveToDiskRadioButton.Name = "_saveToDiskRadioButton";
            _saveToDiskRadioButton.UseVisualStyleBackColor = true;
            _saveToDiskRadioButton.CheckedChanged += radioButtonSaveToDiskCheckedChanged;
            //
            // _localPathTextBox
            //
            resources.ApplyResources(_localPathTextBox, "_localPathTextBox");
            _localPathTextBox.BorderColor = Color.FromArgb(60, 60, 60);
            _localPathTextBox.BorderShadowColor = Color.FromArgb(186, 187, 184);
            _localPathTextBox.BorderStyle = BorderStyle.FixedSingle;
            _localPathTextBox.FocusFrameColor = Color.FromArgb(186, 187, 184);
            _localPathTextBox.Name = "_localPathTextBox";
            _localPathTextBox.TextValidator = null;
            //
            // _browseButton
            //
            resources.ApplyResources(_browseButton, "_browseButton");
            _browseButton.Appearance = AppearanceStyle.Inherit;
            _browseButton.AutoHeight = false;
            _browseButton.Image = null;
            _browseButton.Name = "_browseButton";
            _browseButton.Toggle2 = false;
            _browseButton.UseVisualStyleBackColor = true;
            _browseButton.Click += browseButtonClick;
            // 
            // ReadyToCollectPageControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            MinimumSize = new Size(390, 170);
            Name = "ReadyToCollectPageControl";
            Controls.SetChildIndex(DetailsLabel, 0);
            Controls.SetChildIndex(CaptionLabel, 0);
            ContentPanel.ResumeLayout(false);
            ContentPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
