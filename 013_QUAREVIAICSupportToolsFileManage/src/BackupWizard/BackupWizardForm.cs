/*
 * Modal wizard dialog for backup, restore, export and import. ExecuteCommand builds the form,
 * titles it from the command, attaches a BackupWizardManager and shows the manager's first page.
 * Every later page change is routed through the manager's SwitchState. When SwitchState refuses,
 * the change is cancelled and the current page stays.
 */
using System.ComponentModel;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.ICSupportTools.Controls.Wizard;

namespace QUAREVIA.ICSupportTools.FileManager.BackupWizard
{
	internal sealed class BackupWizardForm : WizardForm
	{
		private WizardManager _manager;
		private IContainer components;

		public BackupWizardForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// For a command outside the four enum values the title is left as the designer set it.
		/// </summary>
		public static DialogResult ExecuteCommand(BackupParameters parameters)
		{
			BackupWizardForm form = new BackupWizardForm();
			switch (parameters.Command)
			{
				case BackupCommand.Backup:
				case BackupCommand.Restore:
					form.Text = Properties.Resource.BackupRestoreFormCaption;
					break;

				case BackupCommand.Export:
				case BackupCommand.Import:
					form.Text = Properties.Resource.ExportImportFormCaption;
					break;
			}
			// The manager must exist before the first page is set, because that page comes from
			// the manager, and OnCurrentPageChanging reads _manager on every change.
			form._manager = new BackupWizardManager(form, parameters);
			form.SetCurrentPageControl(form._manager.GetCurrentPageControl());
			return form.ShowDialog();
		}

		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);
			FormUtil.ActivateForm(Handle);
		}

		protected override void OnCurrentPageChanging(WizardCurrentPageChangingEventArgs args)
		{
			base.OnCurrentPageChanging(args);

			// If the base handler already cancelled the change, the manager's state is left
			// untouched.
			if (!args.Cancel)
			{
				if (_manager.SwitchState(args.Direction))
				{
					SetCurrentPageControl(_manager.GetCurrentPageControl());
				}
				else
				{
					// SwitchState returned false, so cancelling keeps the wizard on the current
					// page.
					args.Cancel = true;
				}
			}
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackupWizardForm));
			this.ContentPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// ControlPanel
			// 
			resources.ApplyResources(this.ControlPanel, "ControlPanel");
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "BackupWizardForm";
			this.Controls.SetChildIndex(this.ControlPanel, 0);
			this.Controls.SetChildIndex(this.ContentPanel, 0);
			this.ContentPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
