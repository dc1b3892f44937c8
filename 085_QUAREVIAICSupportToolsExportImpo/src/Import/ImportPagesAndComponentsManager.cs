using QUAREVIA.ICSupportTools.Controls.Wizard;

namespace QUAREVIA.ICSupportTools.ExportImport.Import
{
	/// <summary>
	/// Runs the import wizard, which starts on the .pac file page.
	/// </summary>
	internal sealed class ImportPagesAndComponentsManager : PagesAndComponentsManager
	{
		public ImportPagesAndComponentsManager(WizardForm wizard, ExportImportDataSource dataSource)
			: base(wizard, dataSource)
		{
		}

		/// <summary>
		/// Shows the given package file on the first page; called while the wizard is on it.
		/// </summary>
		public void SetPacFilePath(string pacFilePath)
		{
			((SpecifyPacFileState)State).SetPacFilePath(pacFilePath);
		}

		protected override WizardState GetStartState()
		{
			return new SpecifyPacFileState(this);
		}
	}
}
