namespace QUAREVIA.ICSupportTools.Common.TestDriveCardLogic.Wizard
{
	/// <summary>
	/// Holds nothing. A file imports this namespace though it has no types; a namespace exists
	/// only when a type is declared in it, so this marker keeps it declared.
	/// </summary>
	internal static class NamespaceMarker
	{
	}
}
