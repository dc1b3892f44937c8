/*
 * Wizard step for importing settings; its next step is a final state that imports from the backup
 * file path held by the wizard manager, marked as a local-disk delivery.
 */
using QUAREVIA.ICSupportTools.FileManager.BackupWizard;
using QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard;
using QUAREVIA.ICSupportTools.Controls.Wizard;


namespace QUAREVIA.ICSupportTools.FileManager
{
	/// <summary>
	///   Import settings wizard state.
	/// </summary>
	internal class ImportSettingsState : BackupRestoreSettingsState
	{
		public ImportSettingsState(BackupWizardManager manager) : base(manager)
		{
		}

		#region Overridden methods

		protected override WizardState GetNextStateInternal()
		{
			return new FinalState(this, Operation.ImportSettings,
				new DeliveryInfo(DeliveryMethod.SaveOnLocalDisk, ((BackupWizardManager)Manager).Parameters.BackupFilePath));
		}
		#endregion
	}
}
