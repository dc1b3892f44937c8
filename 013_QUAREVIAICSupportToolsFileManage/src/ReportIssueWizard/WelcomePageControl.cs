/*
 * Welcome page of the report-issue wizard. The user picks either logs only, with a log-age limit
 * and optional extra files, or logs plus settings. The log-age box starts from the configured
 * default and is clamped to at least three whenever it is validated or read. The logs-only options
 * panel is enabled only while that radio button is checked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;

namespace QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard
{
	internal sealed class WelcomePageControl : BaseReportIssuePageControl
	{
		/// <summary>
		/// This is the lower bound for log age: empty, non-numeric or smaller entries all become 3.
		/// </summary>
		const uint MinLogsAge = 3;

		private IContainer components;
		private QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton _sendLogFilesOnlyRadionButton;
		private QUAREVIA.Framework.UI.Controls.TextBox.TextBox _limitLogsTextBox;
		private QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox _selectAdditionalFilesCheckBox;
		private QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton _sendLogFilesAndQuareviaSettingsRadionButton;
		private Panel _choice1Panel;

		public WelcomePageControl()
		{
			InitializeComponent();
			VisibleControlButtons = QUAREVIA.ICSupportTools.Controls.Wizard.WizardControlButtons.Next;

			_limitLogsTextBox.Text = Properties.Settings.Default.DefaultLogsAge.ToString();
			// Called once here so the panel matches the radio buttons before any CheckedChanged
			// event fires.
			updateControlStates();
		}

		public CollectedDataInfo CollectedDataInfo
		{
			// When settings are included, the extra-files checkbox and the age limit are not
			// passed on.
			get { return _sendLogFilesAndQuareviaSettingsRadionButton.Checked ? new CollectedDataInfo(CollectedDataKind.LogsAndSettings) : new CollectedDataInfo(CollectedDataKind.LogsOnly, _selectAdditionalFilesCheckBox.Checked, validateLimitLogsValue()); }
		}

		void sendLogFilesOnlyRadionButtonCheckedChanged(object sender, EventArgs e)
		{
			updateControlStates();
		}

		void updateControlStates()
		{
			_choice1Panel.Enabled = _sendLogFilesOnlyRadionButton.Checked;
		}

		void limitLogsTextBoxValidating(object sender, CancelEventArgs e)
		{
			// The clamped value is written back so the box shows what will be used; for example,
			// "1" becomes "3".
			_limitLogsTextBox.Text = validateLimitLogsValue().ToString();
		}

		uint validateLimitLogsValue()
		{
			uint value;
			// TryParse fails for empty, non-numeric or negative text, all of which give
			// MinLogsAge. For example, "45" gives 45 and "2" gives 3.
			return !uint.TryParse(_limitLogsTextBox.Text, out value) || value < MinLogsAge ? MinLogsAge : value;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WelcomePageControl));
			this._limitLogsTextBox = new QUAREVIA.Framework.UI.Controls.TextBox.TextBox();
			this._selectAdditionalFilesCheckBox = new QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox();
			this._sendLogFilesOnlyRadionButton = new QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton();
			this._sendLogFilesAndQuareviaSettingsRadionButton = new QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton();
			this._choice1Panel = new System.Windows.Forms.Panel();
			DevExpress.XtraEditors.LabelControl _limitLogsLabel2 = new DevExpress.XtraEditors.LabelControl();
			DevExpress.XtraEditors.LabelControl _limitLogsLabel1 = new DevExpress.XtraEditors.LabelControl();
			DevExpress.XtraEditors.LabelControl _sendLogFilesAndQuareviaSettingsLabel = new DevExpress.XtraEditors.LabelControl();
			this.ContentPanel.SuspendLayout();
			this._choice1Panel.SuspendLayout();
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
			this.DetailsLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this.DetailsLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
			resources.ApplyResources(this.DetailsLabel, "DetailsLabel");
			// 
			// ContentPanel
			// 
			this.ContentPanel.Controls.Add(this._choice1Panel);
			this.ContentPanel.Controls.Add(_sendLogFilesAndQuareviaSettingsLabel);
			this.ContentPanel.Controls.Add(this._sendLogFilesAndQuareviaSettingsRadionButton);
			this.ContentPanel.Controls.Add(this._sendLogFilesOnlyRadionButton);
			// 
			// _limitLogsLabel2
			// 
			_limitLogsLabel2.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
			_limitLogsLabel2.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(_limitLogsLabel2, "_limitLogsLabel2");
			_limitLogsLabel2.Name = "_limitLogsLabel2";
			// 
			// _limitLogsLabel1
			// 
			_limitLogsLabel1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
			_limitLogsLabel1.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(_limitLogsLabel1, "_limitLogsLabel1");
			_limitLogsLabel1.Name = "_limitLogsLabel1";
			// 
			// _sendLogFilesAndQuareviaSettingsLabel
			// 
			_sendLogFilesAndQuareviaSettingsLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
			_sendLogFilesAndQuareviaSettingsLabel.Appearance.Options.UseForeColor = true;
			_sendLogFilesAndQuareviaSettingsLabel.Appearance.Options.UseTextOptions = true;
			_sendLogFilesAndQuareviaSettingsLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			_sendLogFilesAndQuareviaSettingsLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
			resources.ApplyResources(_sendLogFilesAndQuareviaSettingsLabel, "_sendLogFilesAndQuareviaSettingsLabel");
			_sendLogFilesAndQuareviaSettingsLabel.Name = "_sendLogFilesAndQuareviaSettingsLabel";
			// 
			// _limitLogsTextBox
			// 
			this._limitLogsTextBox.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(60)))), ((int)(((byte)(60)))));
			this._limitLogsTextBox.BorderShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(187)))), ((int)(((byte)(184)))));
			this._limitLogsTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._limitLogsTextBox.FocusFrameColor = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(187)))), ((int)(((byte)(184)))));
			resources.ApplyResources(this._limitLogsTextBox, "_limitLogsTextBox");
			this._limitLogsTextBox.MaxLength = 3;
			this._limitLogsTextBox.Name = "_limitLogsTextBox";
			this._limitLogsTextBox.Numeric = true;
			this._limitLogsTextBox.TextValidator = null;
			this._limitLogsTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.limitLogsTextBoxValidating);
			// 
			// _selectAdditionalFilesCheckBox
			// 
			resources.ApplyResources(this._selectAdditionalFilesCheckBox, "_selectAdditionalFilesCheckBox");
			this._selectAdditionalFilesCheckBox.FocusRectangleColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
			this._selectAdditionalFilesCheckBox.FocusTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
			this._selectAdditionalFilesCheckBox.Name = "_selectAdditionalFilesCheckBox";
			this._selectAdditionalFilesCheckBox.UseVisualStyleBackColor = true;
			// 
			// _sendLogFilesOnlyRadionButton
			// 
			resources.ApplyResources(this._sendLogFilesOnlyRadionButton, "_sendLogFilesOnlyRadionButton");
			this._sendLogFilesOnlyRadionButton.FocusRectangleColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
			this._sendLogFilesOnlyRadionButton.FocusTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
			this._sendLogFilesOnlyRadionButton.Name = "_sendLogFilesOnlyRadionButton";
			this._sendLogFilesOnlyRadionButton.TabStop = true;
			this._sendLogFilesOnlyRadionButton.UseVisualStyleBackColor = true;
			this._sendLogFilesOnlyRadionButton.CheckedChanged += new System.EventHandler(this.sendLogFilesOnlyRadionButtonCheckedChanged);
			// 
			// _sendLogFilesAndQuareviaSettingsRadionButton
			// 
			resources.ApplyResources(this._sendLogFilesAndQuareviaSettingsRadionButton, "_sendLogFilesAndQuareviaSettingsRadionButton");
			this._sendLogFilesAndQuareviaSettingsRadionButton.Checked = true;
			this._sendLogFilesAndQuareviaSettingsRadionButton.FocusRectangleColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
			this._sendLogFilesAndQuareviaSettingsRadionButton.FocusTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
			this._sendLogFilesAndQuareviaSettingsRadionButton.Name = "_sendLogFilesAndQuareviaSettingsRadionButton";
			this._sendLogFilesAndQuareviaSettingsRadionButton.UseVisualStyleBackColor = true;
			// 
			// _choice1Panel
			// 
			this._choice1Panel.Controls.Add(this._selectAdditionalFilesCheckBox);
			this._choice1Panel.Controls.Add(_limitLogsLabel1);
			this._choice1Panel.Controls.Add(_limitLogsLabel2);
			this._choice1Panel.Controls.Add(this._limitLogsTextBox);
			resources.ApplyResources(this._choice1Panel, "_choice1Panel");
			this._choice1Panel.Name = "_choice1Panel";
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.MinimumSize = new System.Drawing.Size(420, 247);
			this.Name = "WelcomePageControl";
			this.Controls.SetChildIndex(this.DetailsLabel, 0);
			this.Controls.SetChildIndex(this.CaptionLabel, 0);
			this.ContentPanel.ResumeLayout(false);
			this.ContentPanel.PerformLayout();
			this._choice1Panel.ResumeLayout(false);
			this._choice1Panel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
