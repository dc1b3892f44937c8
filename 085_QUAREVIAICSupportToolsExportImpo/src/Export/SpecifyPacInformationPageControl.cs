/*
 * A wizard page that collects the export file path, creator name, notes and an optional password,
 * and checks them before the wizard moves on. The Yes/No radio pair holds whether a password is
 * required. The password is entered only through a modal dialog and is shown in a read-only box.
 * ValidatePage runs the base check, then a file-name check, a writability probe of the target
 * folder and a password check, stopping at the first one that fails. The owning wizard state reads
 * the values back through the internal properties.
 */
using System;
using System.IO;
using System.Windows.Forms;
using QUAREVIA.ICSupportTools.Common;
using QUAREVIA.ICSupportTools.Controls.Wizard;
using QUAREVIA.ICSupportTools.ExportImport.Properties;
using QUAREVIA.Framework.UI.BrandingContract;

namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
    internal class SpecifyPacInformationPageControl : WizardPageControl
    {
        private System.ComponentModel.IContainer components;
        private QUAREVIA.Framework.UI.Controls.TextBox.TextBox _pacFilePathTextBox;
        private QUAREVIA.Framework.UI.Controls.TextBox.TextBox _creatorNameTextBox;
        private QUAREVIA.Framework.UI.Controls.TextBox.TextBox _notesTextBox;
        private QUAREVIA.Framework.UI.Controls.Button.Button _setPasswordButton;
        private QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton _requirePasswordYesRadioButton;
        private QUAREVIA.Framework.UI.Controls.TextBox.TextBox _passwordTextBox;
        private QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton _requirePasswordNoRadioButton;

        public SpecifyPacInformationPageControl()
        {
            InitializeComponent();
            // Only Cancel is shown at first; SpecifyPacInformationState adds Back when it is built
            // from the operation-selection state.
            VisibleControlButtons = WizardControlButtons.Cancel;

            // The designer checks the No button, so the Set Password button starts disabled.
            updateSetPasswordButtonState();
        }
        /// <summary>
        /// Runs when Yes is checked and again when it is unchecked. Turning Yes on with no stored
        /// password opens the dialog. If the dialog is cancelled, No is checked instead, which
        /// fires this handler again with requirePassword false; that second pass takes the else
        /// branch and disables the button.
        /// </summary>
        private void requirePasswordYesCheckedChanged(object sender, EventArgs e)
        {
            if (requirePassword && string.IsNullOrEmpty(Password) && !setPassword())
            {
                requirePassword = false;
            }
            else
            {
                updateSetPasswordButtonState();
            }
        }
        private void updateSetPasswordButtonState()
        {
            _setPasswordButton.Enabled = requirePassword;
        }
        private void setPasswordButtonClick(object sender, EventArgs e)
        {
            setPassword();
        }
        /// <summary>
        /// Returns true only when the dialog closes with OK, even if the entered text is empty. The
        /// dialog takes its caption from the parent form, so the page must be hosted in a form when
        /// this runs.
        /// </summary>
        private bool setPassword()
        {
            var dialog = new TextEntryDialog
            {
                Mode = TextEntryFormMode.SetPassword,
                Text = ParentForm.Text
            };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                Password = dialog.EnteredText;
                return true;
            }
            return false;
        }
        #region InternalProperties
        internal string PacFilePath
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _pacFilePathTextBox.Text; }
            [System.Diagnostics.DebuggerStepThrough]
            set { _pacFilePathTextBox.Text = value; }
        }
        internal string CreatorName
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _creatorNameTextBox.Text; }
            [System.Diagnostics.DebuggerStepThrough]
            set { _creatorNameTextBox.Text = value; }
        }
        internal bool CreatorNameEditable
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return !_creatorNameTextBox.ReadOnly; }
            [System.Diagnostics.DebuggerStepThrough]
            set { _creatorNameTextBox.ReadOnly = !value; }
        }
        internal string Notes
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _notesTextBox.Text; }
            [System.Diagnostics.DebuggerStepThrough]
            set { _notesTextBox.Text = value; }
        }

        /// <summary>
        /// Returns null while No is selected, even if the box still holds text. Switching back to
        /// Yes reuses that earlier text without prompting, because it is no longer empty.
        /// </summary>
        internal string Password
        {
            get { return !requirePassword ? null : _passwordTextBox.Text; }
            [System.Diagnostics.DebuggerStepThrough]
            private set { _passwordTextBox.Text = value; }
        }
        /// <summary>
        /// Setting false checks the No button rather than unchecking Yes, so Yes is expected to
        /// clear as No's partner in the pair.
        /// </summary>
        private bool requirePassword
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _requirePasswordYesRadioButton.Checked; }
            set
            {
                if (value)
                {
                    _requirePasswordYesRadioButton.Checked = true;
                }
                else
                {
                    _requirePasswordNoRadioButton.Checked = true;
                }
            }
        }
        #endregion InternalProperties

        private void browseButtonClick(object sender, EventArgs e)
        {
            var dialog = new SaveFileDialog {Filter = "Pac Files (*.pac)|*.pac"};
            // If the current path cannot be parsed into a directory, the dialog opens on the
            // desktop instead.
            try
            {
                dialog.InitialDirectory = Path.GetDirectoryName(PacFilePath);
            }
            catch
            {
                dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }
            dialog.FileName = Path.GetFileName(PacFilePath);
            try
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // The return value is not used here. A PathTooLongException from this call or
                    // from the dialog is shown as a warning and leaves PacFilePath unchanged.
                    ExportImportManager.CheckFileNameValid(dialog.FileName);
                    PacFilePath = dialog.FileName;
                }
            }
            catch (PathTooLongException ex)
            {
                MessageBox.Show(ex.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// The &amp;&amp; chain short-circuits, so each later check, which may show its own message
        /// box, runs only if every earlier one passed. The user therefore sees at most one of this
        /// class's warnings per attempt.
        /// </summary>
        public override bool ValidatePage()
        {
            return base.ValidatePage()
                && ExportImportManager.CheckFileNameValid(PacFilePath)
                && checkPacFilePathAvailability()
                && checkPassword();
        }

        /// <summary>
        /// An existing file needs only the user's consent to overwrite it, and no write probe is
        /// made. Otherwise the parent directory must exist; a root or unparsable path yields no
        /// directory and gets the does-not-exist warning.
        /// </summary>
        private bool checkPacFilePathAvailability()
        {
            if (File.Exists(PacFilePath))
            {
                var result = MessageBox.Show(PacFilePath + Environment.NewLine + Resources.FileExistsOverwrite, "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                return result == DialogResult.Yes;
            }
            var pacDirectory = Path.GetDirectoryName(PacFilePath);
            if (Directory.Exists(pacDirectory))
            {
                try
                {
                    // Proves the folder is writable by creating a randomly named file with a
                    // 1-byte buffer and DeleteOnClose. It is disposed at once, so no file is left
                    // behind.
                    using (File.Create(Path.Combine(pacDirectory, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose)) { }
                }
                catch (Exception ex)
                {
                    // Access denial gets its own message; any other failure is reported as a bad
                    // location.
                    MessageBox.Show( PacFilePath + Environment.NewLine +
                        (ex is UnauthorizedAccessException ? Resources.PacPathAccessDenied : Resources.BadFileLocation),
                        "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            else
            {
                MessageBox.Show(PacFilePath + Environment.NewLine + Resources.PathDoesNotExist, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }
        private bool checkPassword()
        {
            // Password is null when No is selected, so this can fail only with Yes selected and an
            // empty entered password.
            if (requirePassword && string.IsNullOrEmpty(Password))
            {
                MessageBox.Show(Resources.PasswordRequired, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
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
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpecifyPacInformationPageControl));
            this._passwordTextBox = new QUAREVIA.Framework.UI.Controls.TextBox.TextBox();
            this._setPasswordButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
            this._creatorNameTextBox = new QUAREVIA.Framework.UI.Controls.TextBox.TextBox();
            this._requirePasswordNoRadioButton = new QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton();
            this._requirePasswordYesRadioButton = new QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton();
            this._notesTextBox = new QUAREVIA.Framework.UI.Controls.TextBox.TextBox();
            this._pacFilePathTextBox = new QUAREVIA.Framework.UI.Controls.TextBox.TextBox();
            DevExpress.XtraEditors.LabelControl requirePasswordLabel = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl notesLabel = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl creatorNameLabel = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl filePathLabel = new DevExpress.XtraEditors.LabelControl();
            QUAREVIA.Framework.UI.Controls.Button.Button browseButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            System.Windows.Forms.Panel rightPanel = new System.Windows.Forms.Panel();
            QUAREVIA.Framework.UI.Controls.Separator.Separator separator = new QUAREVIA.Framework.UI.Controls.Separator.Separator();
            System.Windows.Forms.Panel leftPanel = new System.Windows.Forms.Panel();
            this.ContentPanel.SuspendLayout();
            tableLayoutPanel.SuspendLayout();
            rightPanel.SuspendLayout();
            leftPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // CaptionLabel
            // 
            this.CaptionLabel.Appearance.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.CaptionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.CaptionLabel.Appearance.Options.UseFont = true;
            this.CaptionLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.CaptionLabel, "CaptionLabel");
            // 
            // DetailsLabel
            // 
            this.DetailsLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.DetailsLabel.Appearance.Options.UseForeColor = true;
            this.DetailsLabel.Appearance.Options.UseTextOptions = true;
            this.DetailsLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.DetailsLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.DetailsLabel, "DetailsLabel");
            // 
            // ContentPanel
            // 
            this.ContentPanel.Controls.Add(tableLayoutPanel);
            // 
            // _requirePasswordLabel
            // 
            requirePasswordLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            requirePasswordLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            requirePasswordLabel.Appearance.Options.UseFont = true;
            requirePasswordLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(requirePasswordLabel, "_requirePasswordLabel");
            requirePasswordLabel.Name = "_requirePasswordLabel";
            // 
            // _notesLabel
            // 
            notesLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            notesLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            notesLabel.Appearance.Options.UseFont = true;
            notesLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(notesLabel, "_notesLabel");
            notesLabel.Name = "_notesLabel";
            // 
            // _creatorNameLabel
            // 
            creatorNameLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            creatorNameLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            creatorNameLabel.Appearance.Options.UseFont = true;
            creatorNameLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(creatorNameLabel, "_creatorNameLabel");
            creatorNameLabel.Name = "_creatorNameLabel";
            // 
            // _filePathLabel
            // 
            filePathLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            filePathLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            filePathLabel.Appearance.Options.UseFont = true;
            filePathLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(filePathLabel, "_filePathLabel");
            filePathLabel.Name = "_filePathLabel";
            // 
            // _browseButton
            // 
            resources.ApplyResources(browseButton, "_browseButton");
            browseButton.Appearance = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle.Style1;
            browseButton.AutoHeight = false;
            browseButton.Image = null;
            browseButton.Name = "_browseButton";
            browseButton.Toggle2 = false;
            browseButton.UseVisualStyleBackColor = true;
            browseButton.Click += new System.EventHandler(this.browseButtonClick);
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(tableLayoutPanel, "_tableLayoutPanel");
            tableLayoutPanel.Controls.Add(rightPanel, 1, 0);
            tableLayoutPanel.Controls.Add(leftPanel, 0, 0);
            tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _rightPanel
            // 
            rightPanel.Controls.Add(this._creatorNameTextBox);
            rightPanel.Controls.Add(separator);
            rightPanel.Controls.Add(this._passwordTextBox);
            rightPanel.Controls.Add(creatorNameLabel);
            rightPanel.Controls.Add(this._setPasswordButton);
            rightPanel.Controls.Add(requirePasswordLabel);
            rightPanel.Controls.Add(this._requirePasswordNoRadioButton);
            rightPanel.Controls.Add(this._requirePasswordYesRadioButton);
            resources.ApplyResources(rightPanel, "_rightPanel");
            rightPanel.Name = "_rightPanel";
            // 
            // _separator
            // 
            resources.ApplyResources(separator, "_separator");
            separator.Name = "_separator";
            separator.Orientation = System.Windows.Forms.Orientation.Vertical;
            separator.Size = new System.Drawing.Size(1, 276);
            // 
            // _leftPanel
            // 
            leftPanel.Controls.Add(this._notesTextBox);
            leftPanel.Controls.Add(this._pacFilePathTextBox);
            leftPanel.Controls.Add(filePathLabel);
            leftPanel.Controls.Add(notesLabel);
            leftPanel.Controls.Add(browseButton);
            resources.ApplyResources(leftPanel, "_leftPanel");
            leftPanel.Name = "_leftPanel";
            // 
            // _notesTextBox
            // 
            resources.ApplyResources(this._notesTextBox, "_notesTextBox");
            this._notesTextBox.BorderColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this._notesTextBox.BorderShadowColor = System.Drawing.Color.FromArgb(186, 187, 184);
            this._notesTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._notesTextBox.FocusFrameColor = System.Drawing.Color.FromArgb(186, 187, 184);
            this._notesTextBox.Name = "_notesTextBox";
            this._notesTextBox.TextValidator = null;
            // 
            // _pacFilePathTextBox
            // 
            resources.ApplyResources(this._pacFilePathTextBox, "_pacFilePathTextBox");
            this._pacFilePathTextBox.BorderColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this._pacFilePathTextBox.BorderShadowColor = System.Drawing.Color.FromArgb(186, 187, 184);
            this._pacFilePathTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._pacFilePathTextBox.FocusFrameColor = System.Drawing.Color.FromArgb(186, 187, 184);
            this._pacFilePathTextBox.Name = "_pacFilePathTextBox";
            this._pacFilePathTextBox.TextValidator = null;
            // 
            // _passwordTextBox
            // 
            this._passwordTextBox.BorderColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this._passwordTextBox.BorderShadowColor = System.Drawing.Color.FromArgb(186, 187, 184);
            this._passwordTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._passwordTextBox.FocusFrameColor = System.Drawing.Color.FromArgb(186, 187, 184);
            resources.ApplyResources(this._passwordTextBox, "_passwordTextBox");
            this._passwordTextBox.Name = "_passwordTextBox";
            this._passwordTextBox.ReadOnly = true;
            this._passwordTextBox.TabStop = false;
            this._passwordTextBox.TextValidator = null;
            // 
            // _setPasswordButton
            // 
            this._setPasswordButton.Appearance = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle.Style1;
            this._setPasswordButton.AutoHeight = false;
            resources.ApplyResources(this._setPasswordButton, "_setPasswordButton");
            this._setPasswordButton.Image = null;
            this._setPasswordButton.Name = "_setPasswordButton";
            this._setPasswordButton.Toggle2 = false;
            this._setPasswordButton.UseVisualStyleBackColor = true;
            this._setPasswordButton.Click += new System.EventHandler(this.setPasswordButtonClick);
            // 
            // _creatorNameTextBox
            // 
            this._creatorNameTextBox.BorderColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this._creatorNameTextBox.BorderShadowColor = System.Drawing.Color.FromArgb(186, 187, 184);
            this._creatorNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._creatorNameTextBox.FocusFrameColor = System.Drawing.Color.FromArgb(186, 187, 184);
            resources.ApplyResources(this._creatorNameTextBox, "_creatorNameTextBox");
            this._creatorNameTextBox.Name = "_creatorNameTextBox";
            this._creatorNameTextBox.ReadOnly = true;
            this._creatorNameTextBox.TabStop = false;
            this._creatorNameTextBox.TextValidator = null;
            // 
            // _requirePasswordNoRadioButton
            // 
            resources.ApplyResources(this._requirePasswordNoRadioButton, "_requirePasswordNoRadioButton");
            this._requirePasswordNoRadioButton.Checked = true;
            this._requirePasswordNoRadioButton.FocusRectangleColor = System.Drawing.Color.FromArgb(119, 119, 119);
            this._requirePasswordNoRadioButton.FocusTextColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this._requirePasswordNoRadioButton.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this._requirePasswordNoRadioButton.Name = "_requirePasswordNoRadioButton";
            this._requirePasswordNoRadioButton.TabStop = true;
            this._requirePasswordNoRadioButton.UseVisualStyleBackColor = true;
            // 
            // _requirePasswordYesRadioButton
            // 
            resources.ApplyResources(this._requirePasswordYesRadioButton, "_requirePasswordYesRadioButton");
            this._requirePasswordYesRadioButton.FocusRectangleColor = System.Drawing.Color.FromArgb(119, 119, 119);
            this._requirePasswordYesRadioButton.FocusTextColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this._requirePasswordYesRadioButton.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this._requirePasswordYesRadioButton.Name = "_requirePasswordYesRadioButton";
            this._requirePasswordYesRadioButton.UseVisualStyleBackColor = true;
            this._requirePasswordYesRadioButton.CheckedChanged += new System.EventHandler(this.requirePasswordYesCheckedChanged);
            // 
            // SpecifyPacInformationPageControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SpecifyPacInformationPageControl";
            this.MinimumSize = new System.Drawing.Size(460, 291);
            this.Controls.SetChildIndex(this.DetailsLabel, 0);
            this.Controls.SetChildIndex(this.CaptionLabel, 0);
            this.ContentPanel.ResumeLayout(false);
            tableLayoutPanel.ResumeLayout(false);
            rightPanel.ResumeLayout(false);
            rightPanel.PerformLayout();
            leftPanel.ResumeLayout(false);
            leftPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Component Designer generated code
    }
}
