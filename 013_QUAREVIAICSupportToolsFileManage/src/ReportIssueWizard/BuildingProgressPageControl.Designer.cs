using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.ICSupportTools.FileManager.Properties;

using DevExpress.XtraEditors;

namespace QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard
{
	internal class BuildingProgressPageControl : ProgressPageControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components;

		private LabelControl _serialNumberLabel;

		public BuildingProgressPageControl()
		{
			InitializeComponent();
		}

		#region Web Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(BuildingProgressPageControl));
			this._serialNumberLabel = new DevExpress.XtraEditors.LabelControl();
			this.SuspendLayout();
			// 
			// CaptionLabel
			// 
			this.CaptionLabel.Appearance.Font = new Font("Arial", 11.25F, ((FontStyle)((FontStyle.Bold))), GraphicsUnit.Point, ((Byte)(204)));
			this.CaptionLabel.Appearance.ForeColor = Color.FromArgb(((Int32)(((Byte)(51)))), ((Int32)(((Byte)(51)))), ((Int32)(((Byte)(51)))));
			this.CaptionLabel.Appearance.Options.UseFont = true;
			this.CaptionLabel.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.CaptionLabel, "CaptionLabel");
			// 
			// DetailsLabel
			// 
			this.DetailsLabel.Appearance.ForeColor = Color.FromArgb(((Int32)(((Byte)(51)))), ((Int32)(((Byte)(51)))), ((Int32)(((Byte)(51)))));
			this.DetailsLabel.Appearance.Options.UseForeColor = true;
			this.DetailsLabel.Appearance.Options.UseTextOptions = true;
			this.DetailsLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
			this.DetailsLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
			resources.ApplyResources(this.DetailsLabel, "DetailsLabel");
			// 
			// _serialNumberLabel
			// 
			this._serialNumberLabel.Appearance.Font = new Font("Tahoma", 8.25F, ((FontStyle)((FontStyle.Bold))), GraphicsUnit.Point, ((Byte)(204)));
			this._serialNumberLabel.Appearance.ForeColor = Color.FromArgb(((Int32)(((Byte)(51)))), ((Int32)(((Byte)(51)))), ((Int32)(((Byte)(51)))));
			this._serialNumberLabel.Appearance.Options.UseFont = true;
			this._serialNumberLabel.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this._serialNumberLabel, "_serialNumberLabel");
			this._serialNumberLabel.Name = "_serialNumberLabel";
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this._serialNumberLabel);
			this.Name = "BuildingProgressPageControl";
			this.Controls.SetChildIndex(this.DetailsLabel, 0);
			this.Controls.SetChildIndex(this.CaptionLabel, 0);
			this.Controls.SetChildIndex(this._serialNumberLabel, 0);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (!DesignMode)
			{
				this._serialNumberLabel.Text = String.Format(Resource.SerialNumber, 
					FileManagerContext.SerialNumber);
			}
		}

		protected override LongOperation CreateFileProcessor(BackgroundWorker worker)
		{
			return new FileExporter(worker);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}
	}
}
