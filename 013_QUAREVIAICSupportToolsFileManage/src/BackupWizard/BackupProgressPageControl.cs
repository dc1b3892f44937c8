/*
 * Progress page for the backup wizard. It sets its caption from the Command in a BackupParameters
 * object, then passes the same parameters on to the base progress page. It also supplies a
 * BackupManager, built on the given BackgroundWorker, as its long operation.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Common;
using QUAREVIA.ICSupportTools.FileManager.Properties;
using DevExpress.Utils;

namespace QUAREVIA.ICSupportTools.FileManager.BackupWizard
{
	internal sealed class BackupProgressPageControl : ProgressPageControl
	{
		private IContainer components;

		public BackupProgressPageControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Each call creates a new BackupManager bound to the worker it is given.
		/// </summary>
		protected override LongOperation CreateFileProcessor(BackgroundWorker worker)
		{
			return new BackupManager(worker);
		}

		public override void ProcessFiles(object parameters)
		{
			// A non-BackupParameters argument throws InvalidCastException here, and a null
			// argument fails on the Command read just below.
			BackupParameters backupParameters = (BackupParameters)parameters;
			switch (backupParameters.Command)
			{
				case BackupCommand.Backup:
					SetCaption(Resource.BackupFilesCaption);
					break;

				case BackupCommand.Restore:
					SetCaption(Resource.RestoreFilesCaption);
					break;

				case BackupCommand.Export:
					SetCaption(Resource.ExportSettingsCaption);
					break;

				case BackupCommand.Import:
					SetCaption(Resource.ImportSettingsCaption);
					break;

				default:
					QUAREVIAUtils.Verify(false, "Unknown backup command: {0}.", backupParameters.Command);
					break;
			}

			// The caption is set first, so the base class receives the parameters with the title
			// already chosen.
			base.ProcessFiles(parameters);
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackupProgressPageControl));
			this.SuspendLayout();
			// 
			// CaptionLabel
			// 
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
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.MinimumSize = new System.Drawing.Size(320, 129);
			this.Name = "BackupProgressPageControl";
			this.Controls.SetChildIndex(this.DetailsLabel, 0);
			this.Controls.SetChildIndex(this.CaptionLabel, 0);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
