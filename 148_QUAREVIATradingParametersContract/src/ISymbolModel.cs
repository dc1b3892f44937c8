using System.ComponentModel;
using System.Drawing;

namespace QUAREVIA.Trading.ParametersContract
{
	/// <summary>
	/// A trading parameters model as the dialog sees it: the symbol it trades, how that symbol is
	/// shown, and a notification when one of these changes.
	/// </summary>
	public interface ISymbolModel : INotifyPropertyChanged
	{
		/// <summary>
		/// Tradable instrument symbol.
		/// </summary>
		string Symbol { get; }

		/// <summary>
		/// Whether the symbol is a Q-formula.
		/// </summary>
		bool IsQFormula { get; }

		/// <summary>
		/// Colour the symbol is shown in.
		/// </summary>
		Color SymbolColor { get; }
	}
}
