using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop
{
	/// <summary>
	/// Dialog events COM interface.
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("7131D2C7-D5D8-4FFD-8856-7E7A08A1E536")]
	public interface IDialogEvents
	{
		/// <summary>
		/// Occurs when the control is entered.
		/// </summary>
		void Activated();
		
		/// <summary>
		/// Occurs when input focus moves off the control.
		/// </summary>
		void Deactivate();

		/// <summary>
		/// Occurs when modal dialog is closed by the user.
		/// </summary>
		void Closed();

		/// <summary>
		/// Global font size adjusted to display dialog UI according to user's taste.
		/// </summary>
		void GlobalFontSizeChanged(FontSize fontSize);

		/// <summary>
		/// User clicked QFormula button.
		/// </summary>
		void QFormulaActionRequested();

		/// <summary>
		/// Occurs when model commit is requested.
		/// </summary>
		void ModelCommitRequested();
		
	}
}
