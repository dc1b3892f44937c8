/*
 * Wizard state for the overwriting-components page. On creation it loads the package's duplicate
 * components into the page. On Next it asks the data source which included components are running.
 * If any are running it moves to a running-components state and exposes them through
 * RunningComponents. Otherwise it imports the package and ends in the final state or an error
 * state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using QUAREVIA.Framework.Core.DIOContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Controls.Wizard;

namespace QUAREVIA.ICSupportTools.ExportImport.Import
{
	internal class ViewOverwritingComponentsState : ViewDependentComponentsState
	{
		private IList<ImportRunningComponentDataItem> _runningComponents;

		public ViewOverwritingComponentsState(ViewDependentComponentsState previousState)
			: base(previousState)
		{
			var pageControl = (ViewOverwritingComponentsPageControl)GetCurrentPageControl();
			pageControl.SetComponents(Manager.DataSource.GetImportPacDuplicateComponents(PacGeneralInfo.FilePath));
		}

		protected ViewOverwritingComponentsState(ViewOverwritingComponentsState previousState)
			: base(previousState)
		{
		}

		protected override Type PageControlType
		{
			[DebuggerStepThrough]
			get { return typeof(ViewOverwritingComponentsPageControl); }
		}

		public IList<ImportRunningComponentDataItem> RunningComponents
		{
			[DebuggerStepThrough]
			get { return _runningComponents; }
		}

		protected override WizardState GetNextStateInternal()
		{
			// This is refreshed on each Next request, so RunningComponents reflects the latest
			// check.
			_runningComponents = getRunningComponents();
			if (_runningComponents.Count > 0)
			{
				return new ViewRunningComponentsState(this);
			}
			return ImportPac();
		}

		protected WizardState ImportPac()
		{
			try
			{
				DIOPacImportResult result = Manager.DataSource.ImportPac(PacGeneralInfo, Password);
				if (result.Success)
				{
					return new FinalState(this);
				}
				// A failed result carries no exception, so its message is wrapped in one to give
				// the error state the same input as a thrown failure.
				return GetErrorState(new PacImportException(result.ErrorMessage));
			}
			catch (Exception exception)
			{
				return GetErrorState(exception);
			}
		}

		private IList<ImportRunningComponentDataItem> getRunningComponents()
		{
			var componentIDs = new List<Guid>();
			foreach (ImportComponentDataItem item in Components)
			{
				componentIDs.Add(item.Id);
			}
			return Manager.DataSource.GetRunningComponents(componentIDs);
		}
	}
}
