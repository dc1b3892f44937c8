/*
 * Progress state for sending the report. Constructing it starts the transfer on
 * TransferProgressPageControl with the archive path, customer message and attached files. Its next
 * state is a FinalState for the same delivery.
 */
using System;
using QUAREVIA.ICSupportTools.Controls.Wizard;

namespace QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard
{
	internal class TransferProgressState : BuildingProgressState
	{
		public TransferProgressState(BuildingProgressState previousState)
			: base(previousState)
		{
			// This starts inside the constructor, after the BuildingProgressState base constructor
			// has copied the previous state.
			startTransfer();
		}

		protected override Type PageControlType
		{
			get { return typeof(TransferProgressPageControl); }
		}

		protected override WizardState GetNextStateInternal()
		{
			return new FinalState(this, DeliveryInfo);
		}

		void startTransfer()
		{
			// DeliveryInfo must already be set here, because its ArchiveFilePath is read with no
			// null check.
			var parameters = new IssueReportParameters(DeliveryInfo.ArchiveFilePath, CustomerMessage, AttachedFiles);
			((TransferProgressPageControl)GetCurrentPageControl()).ProcessFiles(parameters);
		}
	}
}
