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

		protected override WizardState GetStartState()
		{
			return new SpecifyPacFileState(this);
		}
	}
}
