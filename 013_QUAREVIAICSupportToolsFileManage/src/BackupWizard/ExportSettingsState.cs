/*
 * Export variant of the backup progress state. Its next state is a FinalState for the
 * ExportSettings operation, delivered by saving to local disk at the parameters' backup file path.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Controls.Wizard;
using QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard;

namespace QUAREVIA.ICSupportTools.FileManager.BackupWizard
{
	internal class ExportSettingsState : BackupRestoreSettingsState
	{
		readonly string _backupFilePath;

		public ExportSettingsState(BackupWizardManager manager)
			: base(manager)
		{
			// This is assigned after the base constructor has already started processing, so the
			// path is only used later, by GetNextStateInternal.
			_backupFilePath = manager.Parameters.BackupFilePath;
		}

		protected override WizardState GetNextStateInternal()
		{
			return new FinalState(this, Operation.ExportSettings, new DeliveryInfo(DeliveryMethod.SaveOnLocalDisk, _backupFilePath));
		}
	}
}
