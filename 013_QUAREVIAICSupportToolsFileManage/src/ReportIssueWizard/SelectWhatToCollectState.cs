/*
 * First state of the report-issue wizard, shown on the welcome page. It starts from logs-only
 * collection with the configured default log age. On Next it takes the page's choice and goes
 * either to selecting additional files or straight to choosing delivery.
 */
using System;
using QUAREVIA.ICSupportTools.Controls.Wizard;

namespace QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard
{
	internal class SelectWhatToCollectState : WizardState
	{
		CollectedDataInfo _collectedDataInfo;

		public SelectWhatToCollectState(WizardManager manager)
			: base(manager)
		{
			// This default holds until the page is read: logs only, no extra files, and the log
			// age from settings.
			_collectedDataInfo = new CollectedDataInfo(CollectedDataKind.LogsOnly, false, Properties.Settings.Default.DefaultLogsAge);
		}

		protected SelectWhatToCollectState(SelectWhatToCollectState previousState)
			: base(previousState)
		{
			_collectedDataInfo = previousState.CollectedDataInfo;
		}

		protected override Type PageControlType
		{
			get { return typeof(WelcomePageControl); }
		}

		public CollectedDataInfo CollectedDataInfo
		{
			get { return _collectedDataInfo; }
		}

		protected override WizardState GetNextStateInternal()
		{
			var pageControl = (WelcomePageControl)GetCurrentPageControl();
			// Stored here so later states, built from this one, see the user's choice.
			_collectedDataInfo = pageControl.CollectedDataInfo;
			// The property is read again here, which builds a second CollectedDataInfo from the
			// same control state.
			return pageControl.CollectedDataInfo.SelectAdditionalFiles ? (WizardState)new SelectAdditionalFilesState(this) : new SelectDeliveryState(this);
		}
	}
}
