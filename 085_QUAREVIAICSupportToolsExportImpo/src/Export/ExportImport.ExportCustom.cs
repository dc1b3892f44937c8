/*
 * Enums naming the scope (All, Folder) and kind of exported components.
 */
namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
	public enum CustomExportedComponentType { All, Folder }

	public enum ExportedComponentKind { DIO, Custom }
}
