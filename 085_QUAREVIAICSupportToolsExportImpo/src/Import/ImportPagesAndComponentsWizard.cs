using System;
using System.Windows.Forms;
using QUAREVIA.ICSupportTools.Controls.Wizard;

namespace QUAREVIA.ICSupportTools.ExportImport.Import
{
	/// <summary>
	/// Represents the wizard that imports pages and components from a .pac file.
	/// </summary>
	public class ImportPagesAndComponentsWizard : WizardForm
	{
		/// <summary>
		/// Help topic handed to LaunchHelp when the help message arrives.
		/// </summary>
		internal const int HELP_ID = 151489;

		private readonly ImportPagesAndComponentsManager _manager;

		/// <summary>
		/// Initializes a new instance of the <see cref="ImportPagesAndComponentsWizard"/> class.
		/// </summary>
		public ImportPagesAndComponentsWizard()
		{
			Name = "ImportPagesAndComponentsWizard";
			Text = new System.Resources.ResourceManager(typeof(ImportPagesAndComponentsWizard)).GetString("$this.Text");
			ShowInTaskbar = false;
			_manager = new ImportPagesAndComponentsManager(this, new ExportImportDataSource());
			SetCurrentPageControl(_manager.GetCurrentPageControl());
			_cancelButton.Click += (s, e) => Close();
			_finishButton.Click += (s, e) => Close();
		}

		/// <summary>
		/// Sets the package file to import.
		/// </summary>
		public void SetPacFilePath(string pacFilePath)
		{
			_manager.SetPacFilePath(pacFilePath);
		}

		/// <summary>
		/// Moves the manager with the page; a refused move cancels the page change.
		/// </summary>
		protected override void OnCurrentPageChanging(WizardCurrentPageChangingEventArgs args)
		{
			base.OnCurrentPageChanging(args);
			if (!args.Cancel)
			{
				if (_manager.SwitchState(args.Direction))
				{
					SetCurrentPageControl(_manager.GetCurrentPageControl());
				}
				else
				{
					args.Cancel = true;
				}
			}
		}

		protected override void WndProc(ref Message message)
		{
			const int HelpMessageId = 0x0365;
			if (message.Msg == HelpMessageId)
			{
				_manager.DataSource.LaunchHelp(HELP_ID);
				message.Result = new IntPtr(1);
				return;
			}

			base.WndProc(ref message);
		}
	}
}
