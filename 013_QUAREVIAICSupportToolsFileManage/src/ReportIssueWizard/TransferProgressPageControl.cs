/*
 * Progress page for transferring an issue report. It uses an IssueReporter as its long operation
 * and adds a label showing the serial number from FileManagerContext.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.CustomerExperience.Plugins;
using QUAREVIA.ICSupportTools.FileManager.Properties;
using DevExpress.XtraEditors;

namespace QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard
{
	internal sealed class TransferProgressPageControl : ProgressPageControl
	{
		private IContainer components;
		private LabelControl _serialNumberLabel;

		public TransferProgressPageControl()
		{
			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// In the designer this step is skipped, so FileManagerContext is not read at design
			// time.
			if (!DesignMode)
				_serialNumberLabel.Text = string.Format(Resource.SerialNumber, FileManagerContext.SerialNumber);
		}

		protected override LongOperation CreateFileProcessor(BackgroundWorker worker)
		{
			// Each call builds a new IssueReporter on the given worker.
			return new IssueReporter(worker);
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard.TransferProgressPageControl));
			this._serialNumberLabel = new DevExpress.XtraEditors.LabelControl();
			this.SuspendLayout();
			// 
			// CaptionLabel
			// 
			resources.ApplyResources(this.CaptionLabel, "CaptionLabel");
			this.CaptionLabel.Appearance.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.CaptionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
			this.CaptionLabel.Appearance.Options.UseFont = true;
			this.CaptionLabel.Appearance.Options.UseForeColor = true;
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
			// _serialNumberLabel
			// 
			this._serialNumberLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this._serialNumberLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
			this._serialNumberLabel.Appearance.Options.UseFont = true;
			this._serialNumberLabel.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this._serialNumberLabel, "_serialNumberLabel");
			this._serialNumberLabel.Name = "_serialNumberLabel";
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._serialNumberLabel);
			this.Name = "TransferProgressPageControl";
			this.Controls.SetChildIndex(this.DetailsLabel, 0);
			this.Controls.SetChildIndex(this.CaptionLabel, 0);
			this.Controls.SetChildIndex(this._serialNumberLabel, 0);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
