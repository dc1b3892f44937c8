/*
 * Wizard manager for the backup wizard. It holds the BackupParameters and uses their Command
 * twice: to pick the starting state and to decide what a completed page does. Backup and restore
 * share one progress state and close the wizard when a page completes. Export and import have
 * their own states and fall through to the base completion handling.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Controls.Wizard;

namespace QUAREVIA.ICSupportTools.FileManager.BackupWizard
{
	internal sealed class BackupWizardManager : WizardManager
	{
		readonly BackupParameters _parameters;

		public BackupWizardManager(WizardForm wizard, BackupParameters parameters)
			: base(wizard)
		{
			// The stored value is whatever EnsureArgumentNotNull returns for the argument.
			_parameters = QUAREVIAUtils.EnsureArgumentNotNull(parameters, "parameters");
		}

		protected override WizardState GetStartState()
		{
			switch (_parameters.Command)
			{
				// Backup and Restore share one state; BackupProgressPageControl tells them apart
				// by the caption it sets.
				case BackupCommand.Backup:
				case BackupCommand.Restore:
					return new BackupRestoreSettingsState(this);

				case BackupCommand.Export:
					return new ExportSettingsState(this);

				case BackupCommand.Import:
					return new ImportSettingsState(this);

				default:
					QUAREVIAUtils.Verify(false, "Unknown backup command: {0}.", _parameters.Command);
					return null;
			}
		}

		protected override void OnPageCompleted(WizardState state)
		{
			switch (_parameters.Command)
			{
				case BackupCommand.Backup:
				case BackupCommand.Restore:
					// For these two commands the wizard closes directly and base.OnPageCompleted
					// is not called.
					Wizard.Close();
					break;

				case BackupCommand.Export:
				case BackupCommand.Import:
					base.OnPageCompleted(state);
					break;

				default:
					QUAREVIAUtils.Verify(false, "Unknown backup command: {0}.", _parameters.Command);
					break;
			}
		}

		public BackupParameters Parameters
		{
			get { return _parameters; }
		}
	}
}
