/*
 * Collects a new password typed twice and exposes it through ITextEntryControl. Once hosted on a
 * form it makes its OK and Cancel buttons that form's accept and cancel buttons, and the buttons
 * carry DialogResult OK and Cancel. Verify shows a warning and returns false for an empty password
 * or a mismatched confirmation, which TextEntryDialog uses to cancel closing after OK.
 */
using System;

using QUAREVIA.ICSupportTools.Controls.Wizard;
using System.Windows.Forms;
using System.ComponentModel;

namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
    /// <summary>
    /// Provides controls to set password.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    /// <filterpriority>2</filterpriority>
    internal class SetPasswordControl : WizardPageControl, ITextEntryControl
    {
        #region Private members

        private IContainer components = null;
        private Framework.UI.Controls.TextBox.TextBox _passwordTextBox;
        private Framework.UI.Controls.TextBox.TextBox _confirmPasswordTextBox;
        private Framework.UI.Controls.Button.Button _cancelButton;
        private Framework.UI.Controls.Button.Button _okButton;
        private TableLayoutPanel _buttonLayoutPanel;

        #endregion

        /// <summary>
        /// Creates an instance of <see cref="SetPasswordControl"/> class.
        /// </summary>
        public SetPasswordControl()
        {
            InitializeComponent();
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // ParentForm is null until the control sits inside a form, and this override runs
            // again on every parent change, so the buttons are wired as soon as the control is
            // hosted.
            if (ParentForm != null)
            {
                ParentForm.AcceptButton = _okButton;
                ParentForm.CancelButton = _cancelButton;
            }
        }

        #region ITextEntryControl members

        /// <summary>
        /// Gets or sets text entered by user.
        /// </summary>
        public string EnteredText
        {
            // The value comes only from the first box; the confirmation box is read only by
            // passwordsMatch.
            get { return _passwordTextBox.Text; }
            // The setter ignores its value, so assigning EnteredText, for example through
            // TextEntryDialog, leaves both boxes unchanged.
            set { }
        }

        /// <summary>
        /// Verifies user's input.
        /// </summary>
        /// <returns>True if data entered by user is valid, otherwise false.</returns>
        public bool Verify()
        {
            // The empty check runs first, so two blank boxes, which would match, still get the
            // empty-password warning rather than passing.
            if (string.IsNullOrEmpty(EnteredText))
            {
                MessageBox.Show(
                    Properties.Resources.EmptyPassword,
                    "Warning",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                return false;
            }

            if (!passwordsMatch)
            {
                MessageBox.Show(
                   Properties.Resources.PasswordsDontMatch,
                   "Warning",
                   MessageBoxButtons.OK,
                   MessageBoxIcon.Warning);

                return false;
            }

            return true;
        }

        private bool passwordsMatch
        {
            // String equality is ordinal and case-sensitive, so "Abc" and "abc" count as a
            // mismatch.
            get { return _passwordTextBox.Text == _confirmPasswordTextBox.Text; }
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SetPasswordControl));
            this._passwordTextBox = new Framework.UI.Controls.TextBox.TextBox();
            this._confirmPasswordTextBox = new Framework.UI.Controls.TextBox.TextBox();
            this._okButton = new Framework.UI.Controls.Button.Button();
            this._cancelButton = new Framework.UI.Controls.Button.Button();
            this._buttonLayoutPanel = new TableLayoutPanel();
            DevExpress.XtraEditors.LabelControl _passwordLabel = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl _confirmPasswordLabel = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl _warningLabel = new DevExpress.XtraEditors.LabelControl();
            ContentPanel.SuspendLayout();
            this._buttonLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // CaptionLabel
            // 
            CaptionLabel.Appearance.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            CaptionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            CaptionLabel.Appearance.Options.UseFont = true;
            CaptionLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.CaptionLabel, "CaptionLabel");
            // 
            // DetailsLabel
            // 
            DetailsLabel.Appearance.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            DetailsLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            DetailsLabel.Appearance.Options.UseFont = true;
            DetailsLabel.Appearance.Options.UseForeColor = true;
            DetailsLabel.Appearance.Options.UseTextOptions = true;
            DetailsLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            DetailsLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            resources.ApplyResources(this.DetailsLabel, "DetailsLabel");
            // 
            // ContentPanel
            // 
            ContentPanel.Controls.Add(this._buttonLayoutPanel);
            ContentPanel.Controls.Add(_confirmPasswordLabel);
            ContentPanel.Controls.Add(_passwordLabel);
            ContentPanel.Controls.Add(_warningLabel);
            ContentPanel.Controls.Add(this._confirmPasswordTextBox);
            ContentPanel.Controls.Add(this._passwordTextBox);
            resources.ApplyResources(ContentPanel, "ContentPanel");
            // 
            // _passwordLabel
            // 
            _passwordLabel.Appearance.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            _passwordLabel.Appearance.Options.UseFont = true;
            resources.ApplyResources(_passwordLabel, "_passwordLabel");
            _passwordLabel.Name = "_passwordLabel";
            // 
            // _confirmPasswordLabel
            // 
            _confirmPasswordLabel.Appearance.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            _confirmPasswordLabel.Appearance.Options.UseFont = true;
            resources.ApplyResources(_confirmPasswordLabel, "_confirmPasswordLabel");
            _confirmPasswordLabel.Name = "_confirmPasswordLabel";
            // 
            // _warningLabel
            // 
            _warningLabel.AllowHtmlString = true;
            _warningLabel.Appearance.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            _warningLabel.Appearance.Options.UseFont = true;
            _warningLabel.Appearance.Options.UseTextOptions = true;
            _warningLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            resources.ApplyResources(_warningLabel, "_warningLabel");
            _warningLabel.Name = "_warningLabel";
            // 
            // _passwordTextBox
            // 
            this._passwordTextBox.BorderColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this._passwordTextBox.BorderShadowColor = System.Drawing.Color.FromArgb(186, 187, 184);
            this._passwordTextBox.BorderStyle = BorderStyle.FixedSingle;
            this._passwordTextBox.FocusFrameColor = System.Drawing.Color.FromArgb(186, 187, 184);
            resources.ApplyResources(this._passwordTextBox, "_passwordTextBox");
            this._passwordTextBox.Name = "_passwordTextBox";
            this._passwordTextBox.TextValidator = null;
            // 
            // _confirmPasswordTextBox
            // 
            this._confirmPasswordTextBox.BorderColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this._confirmPasswordTextBox.BorderShadowColor = System.Drawing.Color.FromArgb(186, 187, 184);
            this._confirmPasswordTextBox.BorderStyle = BorderStyle.FixedSingle;
            this._confirmPasswordTextBox.FocusFrameColor = System.Drawing.Color.FromArgb(186, 187, 184);
            resources.ApplyResources(this._confirmPasswordTextBox, "_confirmPasswordTextBox");
            this._confirmPasswordTextBox.Name = "_confirmPasswordTextBox";
            this._confirmPasswordTextBox.TextValidator = null;
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Appearance = Framework.UI.Controls.Types.AppearanceStyle.Default;
            this._okButton.AutoHeight = false;
            this._okButton.DialogResult = DialogResult.OK;
            this._okButton.Image = null;
            this._okButton.Name = "_okButton";
            this._okButton.Toggle2 = false;
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Appearance = Framework.UI.Controls.Types.AppearanceStyle.Default;
            this._cancelButton.AutoHeight = false;
            this._cancelButton.DialogResult = DialogResult.Cancel;
            this._cancelButton.Image = null;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Toggle2 = false;
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _buttonLayoutPanel
            // 
            resources.ApplyResources(this._buttonLayoutPanel, "_buttonLayoutPanel");
            this._buttonLayoutPanel.Controls.Add(this._okButton, 1, 0);
            this._buttonLayoutPanel.Controls.Add(this._cancelButton, 2, 0);
            this._buttonLayoutPanel.Name = "_buttonLayoutPanel";
            // 
            // SetPasswordControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(232, 232, 232);
            Name = "SetPasswordControl";
            Controls.SetChildIndex(this.DetailsLabel, 0);
            Controls.SetChildIndex(this.CaptionLabel, 0);
            ContentPanel.ResumeLayout(false);
            ContentPanel.PerformLayout();
            this._buttonLayoutPanel.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
