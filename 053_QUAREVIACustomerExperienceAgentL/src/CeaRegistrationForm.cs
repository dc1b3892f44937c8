/*
 * Shows a modal dialog asking the user whether the customer experience agent may run, with yes and
 * no radio buttons under branded title and description text. A single static form is reused:
 * AskUserForPermissionToUseCeAgent shows it modally, or brings an already visible one to the
 * front. The yes option is preselected when the form appears. The choice is stored through ICUtil
 * only when the dialog closes with OK.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using QUAREVIA.CustomerExperience.AgentLauncher.Properties;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.ICSupportTools.Common;

namespace QUAREVIA.CustomerExperience.AgentLauncher
{
    public class CeaRegistrationForm : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Created on the first request and reused for later ones; nothing here resets it to null.
        /// </summary>
        private static CeaRegistrationForm _form;

        public CeaRegistrationForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            _titleLabel.Text = string.Format(Resources.CeaRegistrationTitle, AgentContext.Branding.ProductName);
            string description = string.Format(Resources.CeaRegistrationTextDetail, AgentContext.Branding.ProductName, AgentContext.Branding.CompanyName);
            // Trims a doubled final period to one, so text ending "Inc.." becomes "Inc.".
            if (description.EndsWith(".."))
            {
                description = description.Substring(0, description.Length - 1);
            }

            _descriptionLabel.Text = description;
        }

        /// <summary>
        /// Returns true once a modal showing has closed, whatever the user chose. Returns false
        /// without waiting when the form is already visible, for example on a second call made
        /// while the dialog is open.
        /// </summary>
        public static bool AskUserForPermissionToUseCeAgent()
        {
            if (_form == null)
            {
                _form = new CeaRegistrationForm();
                _form.ShowInTaskbar = false;
                _form.TopMost = true;
            }

            if (!_form.Visible)
            {
                _form.ShowDialog();
                return true;
            }

            _form.BringToFront();
            return false;
        }

        /// <summary>
        /// Tri-state view of the radio buttons: null when neither is checked, and setting null
        /// unchecks both.
        /// </summary>
        private bool? isPermissionGranted
        {
            get
            {
                if (_yesRadioButton.Checked)
                {
                    return true;
                }

                if (_noRadioButton.Checked)
                {
                    return false;
                }

                return null;
            }

            set
            {
                _yesRadioButton.Checked = value == true;
                _noRadioButton.Checked = value == false;
            }
        }

        #region Overrides
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Preselecting yes means the OK button is enabled as soon as the form appears.
            isPermissionGranted = true;
            updateOkButtonEnabled();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // Cancel, or closing the window, leaves the stored permission unchanged.
            if (DialogResult == DialogResult.OK)
            {
                ICUtil.SetUserPermissionToRunCeAgent(isPermissionGranted);
            }
        }
        #endregion

        private void updateOkButtonEnabled()
        {
            // OK stays disabled until one of the two options is selected.
            _okButton.Enabled = _yesRadioButton.Checked || _noRadioButton.Checked;
        }

        private void radioButtonCheckedChanged(object sender, EventArgs e)
        {
            updateOkButtonEnabled();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CeaRegistrationForm));
            this._titleLabel = new DevExpress.XtraEditors.LabelControl();
            this._descriptionLabel = new DevExpress.XtraEditors.LabelControl();
            this._yesRadioButton = new Framework.UI.Controls.RadioButton.RadioButton();
            this._noRadioButton = new Framework.UI.Controls.RadioButton.RadioButton();
            this._cancelButton = new Framework.UI.Controls.Button.Button();
            this._okButton = new Framework.UI.Controls.Button.Button();
            System.Windows.Forms.FlowLayoutPanel flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            System.Windows.Forms.FlowLayoutPanel flowLayoutPanelButtons = new System.Windows.Forms.FlowLayoutPanel();
            flowLayoutPanel.SuspendLayout();
            flowLayoutPanelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // _flowLayoutPanel
            // 
            resources.ApplyResources(flowLayoutPanel, "_flowLayoutPanel");
            flowLayoutPanel.Controls.Add(this._titleLabel);
            flowLayoutPanel.Controls.Add(this._descriptionLabel);
            flowLayoutPanel.Controls.Add(this._yesRadioButton);
            flowLayoutPanel.Controls.Add(this._noRadioButton);
            flowLayoutPanel.Controls.Add(flowLayoutPanelButtons);
            flowLayoutPanel.Name = "_flowLayoutPanel";
            // 
            // _titleLabel
            // 
            this._titleLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._titleLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._titleLabel.Appearance.Options.UseFont = true;
            this._titleLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this._titleLabel, "_titleLabel");
            this._titleLabel.Name = "_titleLabel";
            // 
            // _descriptionLabel
            // 
            this._descriptionLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._descriptionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._descriptionLabel.Appearance.Options.UseFont = true;
            this._descriptionLabel.Appearance.Options.UseForeColor = true;
            this._descriptionLabel.Appearance.Options.UseTextOptions = true;
            this._descriptionLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this._descriptionLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
            this._descriptionLabel.Name = "_descriptionLabel";
            // 
            // _yesRadioButton
            // 
            resources.ApplyResources(this._yesRadioButton, "_yesRadioButton");
            this._yesRadioButton.FocusRectangleColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
            this._yesRadioButton.FocusTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._yesRadioButton.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._yesRadioButton.Name = "_yesRadioButton";
            this._yesRadioButton.UseVisualStyleBackColor = true;
            this._yesRadioButton.CheckedChanged += new System.EventHandler(this.radioButtonCheckedChanged);
            // 
            // _noRadioButton
            // 
            resources.ApplyResources(this._noRadioButton, "_noRadioButton");
            this._noRadioButton.FocusRectangleColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
            this._noRadioButton.FocusTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._noRadioButton.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._noRadioButton.Name = "_noRadioButton";
            this._noRadioButton.UseVisualStyleBackColor = true;
            this._noRadioButton.CheckedChanged += new System.EventHandler(this.radioButtonCheckedChanged);
            // 
            // _flowLayoutPanelButtons
            // 
            resources.ApplyResources(flowLayoutPanelButtons, "_flowLayoutPanelButtons");
            flowLayoutPanelButtons.Controls.Add(this._okButton);
            flowLayoutPanelButtons.Controls.Add(this._cancelButton);
            flowLayoutPanelButtons.Name = "_flowLayoutPanelButtons";
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.AutoHeight = false;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Toggle2 = false;
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.AutoHeight = false;
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.Toggle2 = false;
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // CeaRegistrationForm
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.CancelButton = this._cancelButton;
            this.Controls.Add(flowLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CeaRegistrationForm";
            flowLayoutPanel.ResumeLayout(false);
            flowLayoutPanel.PerformLayout();
            flowLayoutPanelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Designer-created controls; InitializeComponent assigns them and wires both radio buttons
        /// to radioButtonCheckedChanged.
        /// </summary>
        private Framework.UI.Controls.RadioButton.RadioButton _yesRadioButton;
        private Framework.UI.Controls.RadioButton.RadioButton _noRadioButton;
        private Framework.UI.Controls.Button.Button _okButton;
        private Framework.UI.Controls.Button.Button _cancelButton;
        private DevExpress.XtraEditors.LabelControl _titleLabel;
        private DevExpress.XtraEditors.LabelControl _descriptionLabel;
    }
}
