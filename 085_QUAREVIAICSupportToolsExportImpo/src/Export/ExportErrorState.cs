using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Controls.Wizard;
using QUAREVIA.ICSupportTools.ExportImport.Properties;

namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
	/// <summary>
	/// Error page of the export wizard; the last page it can show.
	/// </summary>
	internal class ExportErrorState : SpecifyPacInformationState
	{
		public ExportErrorState(SpecifyPacInformationState previousState, Exception error)
			: base(previousState)
		{
			error.VerifyArgumentNotNull("error");
			Log.Error(error, error.Message);

			// An export failure shows its own text; every failure shows its message as details.
			string message = error is PacExportException ? Resources.PacExportExceptionMessage : null;
			((ExportImportErrorPageControl)GetCurrentPageControl()).SetErrorInformation(message, error.Message);
		}

		protected override Type PageControlType => typeof(ExportImportErrorPageControl);

		protected override WizardState GetNextStateInternal()
		{
			return null;
		}
	}
}
