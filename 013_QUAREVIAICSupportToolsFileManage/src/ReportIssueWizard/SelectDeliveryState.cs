/*
 * Report-issue wizard state for the ready-to-collect page, where the user picks how the archive is
 * delivered. When the page is initialised it gets a default Desktop path and its buttons. On Next
 * it records a DeliveryInfo holding the chosen method and archive path. Saving to disk then goes
 * to BuildingProgressState, and any other method goes to AddMoreInformationState. Default archive
 * names combine the version, serial number, data kind and today's date.
 */
using System;
using System.IO;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Controls.Wizard;

namespace QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard
{
	internal class SelectDeliveryState : SelectAdditionalFilesState
	{
		/// <summary>
		/// This is null until GetNextStateInternal runs, unless it was copied from a previous
		/// SelectDeliveryState.
		/// </summary>
		DeliveryInfo _deliveryInfo;

		public SelectDeliveryState(WizardManager manager)
			: base(manager)
		{
		}

		protected SelectDeliveryState(SelectDeliveryState previousState)
			: base(previousState)
		{
			_deliveryInfo = previousState.DeliveryInfo;
		}

		public SelectDeliveryState(SelectWhatToCollectState previousState)
			: base(previousState)
		{
		}

		public SelectDeliveryState(SelectAdditionalFilesState previousState)
			: base(previousState)
		{
		}

		protected override Type PageControlType
		{
			get { return typeof(ReadyToCollectPageControl); }
		}

		public DeliveryInfo DeliveryInfo
		{
			get { return _deliveryInfo; }
		}

		protected override WizardState GetNextStateInternal()
		{
			var pageControl = (ReadyToCollectPageControl)GetCurrentPageControl();
			DeliveryMethod deliveryMethod = pageControl.DeliveryMethod;
			string archiveFilePath;
			if (deliveryMethod == DeliveryMethod.SaveOnLocalDisk)
			{
				archiveFilePath = pageControl.LocalFilePath;
			}
			else
			{
				// Transfer archives go to the temporary folder and are registered as temporary
				// files; a path the user chose for local saving is not registered.
				archiveFilePath = getDefaultArchiveFilePath(deliveryMethod);
				FileManagerContext.RegisterTemporaryFile(archiveFilePath);
			}
			_deliveryInfo = new DeliveryInfo(deliveryMethod, archiveFilePath);
			// TransferToCE leads to AddMoreInformationState, while SaveOnLocalDisk goes straight
			// to BuildingProgressState.
			return deliveryMethod != DeliveryMethod.SaveOnLocalDisk ? (WizardState)new AddMoreInformationState(this) : new BuildingProgressState(this);
		}

		protected override WizardState GetErrorState(Exception error)
		{
			return new IssueReportErrorState(this, error);
		}

		void setInitialData(ReadyToCollectPageControl pageControl)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(pageControl, "pageControl");
			pageControl.LocalFilePath = getDefaultArchiveFilePath(DeliveryMethod.SaveOnLocalDisk);
			// When this is the first state, the page offers Next alone; otherwise it offers Back
			// as well.
			pageControl.VisibleControlButtons = GetPreviousState() == null
				? WizardControlButtons.Next
				: WizardControlButtons.Back | WizardControlButtons.Next;
		}

		string getDefaultArchiveFilePath(DeliveryMethod deliveryMethod)
		{
			string dataKind;
			// LogsOnly is tagged "log" in the name and LogsAndSettings is tagged "all".
			switch (CollectedDataInfo.DataKind)
			{
				case CollectedDataKind.LogsOnly:
					dataKind = "log";
					break;

				case CollectedDataKind.LogsAndSettings:
					dataKind = "all";
					break;

				default:
					QUAREVIAUtils.Verify(false, "Unknown collected data kind: {0}.", CollectedDataInfo.DataKind);
					dataKind = null;
					break;
			}

			// The result has the shape quarevia{version}_{serial}-{log|all}_{yyyyMMdd}.zip, using
			// the local date from DateTime.Today.
			string fileName = string.Format("quarevia{0}_{1}-{2}_{3}.zip", FileManagerContext.QuareviaVersion, FileManagerContext.SerialNumber, dataKind, DateTime.Today.ToString("yyyyMMdd"));
			switch (deliveryMethod)
			{
				case DeliveryMethod.TransferToCE:
					return Path.Combine(FileManagerContext.TempPath, fileName);

				case DeliveryMethod.SaveOnLocalDisk:
					// The local default places the file in the current user's Desktop folder.
					return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), fileName);

				default:
					QUAREVIAUtils.Verify(false, "Unknown delivery method: {0}.", deliveryMethod);
					return null;
			}
		}

		protected override void OnInitializePageControlInternal(WizardPageControl pageControl)
		{
			// Only a ReadyToCollectPageControl receives initial data; other page types pass
			// through untouched.
			if (pageControl is ReadyToCollectPageControl)
				setInitialData((ReadyToCollectPageControl)pageControl);
		}
	}
}
