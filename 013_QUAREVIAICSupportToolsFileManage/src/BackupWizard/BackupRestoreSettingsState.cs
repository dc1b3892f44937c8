/*
 * Wizard state for backup and restore. Constructing it starts processing on its progress page with
 * the manager's parameters, and it builds no following state.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Controls.Wizard;

namespace QUAREVIA.ICSupportTools.FileManager.BackupWizard
{
	internal class BackupRestoreSettingsState : WizardState
	{
		public BackupRestoreSettingsState(BackupWizardManager manager)
			: base(manager)
		{
			// This runs during construction, before the body of any subclass constructor, so
			// subclass fields are still unset when processing starts.
			startBackup(manager.Parameters);
		}

		protected override Type PageControlType
		{
			get { return typeof(BackupProgressPageControl); }
		}

		protected override WizardState GetNextStateInternal()
		{
			// Returns null, so no following state is built.
			return null;
		}

		void startBackup(BackupParameters parameters)
		{
			((ProgressPageControl)GetCurrentPageControl()).ProcessFiles(parameters);
		}
	}
}
