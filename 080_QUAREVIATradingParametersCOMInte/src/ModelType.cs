/*
 * Selects the order block model that IDialogManager.FindOrCreate and IDialog.ApplyModel work with.
 */
using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop
{
	/// <summary>
	/// Order block model type.
	/// </summary>
	[ComVisible(true)]
	[Guid("26846692-B742-4D30-A146-12923C183243")]
	public enum ModelType
	{
		/// <summary>
		/// Spread is zero, so a default ModelType value is Spread.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Spreadsheet", Justification = "Spreadsheet is a total noun.")]
		Spread = 0,
		Aggregation = 1,
	}
}
