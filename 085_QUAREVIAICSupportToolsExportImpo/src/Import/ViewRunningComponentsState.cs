using System;
using System.Diagnostics;
using QUAREVIA.ICSupportTools.Controls.Wizard;

namespace QUAREVIA.ICSupportTools.ExportImport.Import
{
	/// <summary>
	/// Lists the package's components that are running, with what uses them; Continue imports the
	/// package once the user has closed them.
	/// </summary>
	internal class ViewRunningComponentsState : ViewOverwritingComponentsState
	{
		public ViewRunningComponentsState(ViewOverwritingComponentsState previousState)
			: base(previousState)
		{
			((ViewRunningComponentsPageControl)GetCurrentPageControl()).SetComponents(previousState.RunningComponents);
		}

		protected override Type PageControlType
		{
			[DebuggerStepThrough]
			get { return typeof(ViewRunningComponentsPageControl); }
		}

		protected override WizardState GetNextStateInternal()
		{
			return ImportPac();
		}
	}
}
