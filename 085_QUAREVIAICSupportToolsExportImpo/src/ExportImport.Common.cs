/*
 * Enums for the chosen export/import action and the wizard's state type.
 */
namespace QUAREVIA.ICSupportTools.ExportImport
{
	internal enum ExportImportAction { ImportAll, ExportAll, ImportSelected, ExportSelected }

	internal enum WizardStateType { Undefined, Export, Import, ExportImport }
}
