using System;
using QUAREVIA.ICSupportTools.Common;
using QUAREVIA.ICSupportTools.Controls.Wizard;

namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
	/// <summary>
	/// Final page of the export wizard: where the package was written, with a link that sends it
	/// by e-mail.
	/// </summary>
	internal class FinalState : SearchingForDependenciesState
	{
		public FinalState(SearchingForDependenciesState previousState)
			: base(previousState)
		{
			var pageControl = (FinishPageControl)GetCurrentPageControl();
			pageControl.SetExportedFilePath(PacFilePath);
			pageControl.EmailFileLinkClicked += (sender, e) => Manager.DataSource.SendFile(PacFilePath);

			// The folder is remembered only after a successful export.
			ICUtil.SetLastExportPacFilePath(PacFilePath);
		}

		protected override Type PageControlType => typeof(FinishPageControl);

		protected override WizardState GetNextStateInternal()
		{
			return null;
		}
	}
}
