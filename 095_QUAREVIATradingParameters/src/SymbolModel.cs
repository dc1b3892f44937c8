using System.Drawing;
using QUAREVIA.Trading.ParametersContract;

namespace QUAREVIA.Trading.Parameters
{
	/// <summary>
	/// Base of the trading parameter models (<see cref="Spread.Model"/>, <see cref="Aggregation.Model"/>):
	/// the symbol the model trades and its colour.
	/// </summary>
	public abstract class SymbolModel : ChangeableObject, ISymbolModel, IAcceptSymbolModelVisitor
	{
		private readonly string _symbol;
		private readonly bool _isQFormula;
		private Color _symbolColor;

		/// <summary>
		/// Initializes the model for <paramref name="symbol"/>.
		/// </summary>
		/// <param name="symbol">Tradable instrument symbol.</param>
		/// <param name="isQFormula">Whether the symbol is a Q-formula.</param>
		protected SymbolModel(string symbol, bool isQFormula)
		{
			_symbol = symbol;
			_isQFormula = isQFormula;
		}

		/// <summary>
		/// Tradable instrument symbol.
		/// </summary>
		public string Symbol
		{
			get { return _symbol; }
		}

		/// <summary>
		/// Whether the symbol is a Q-formula.
		/// </summary>
		public bool IsQFormula
		{
			get { return _isQFormula; }
		}

		/// <summary>
		/// Colour the symbol is shown in; empty when it has none.
		/// </summary>
		public Color SymbolColor
		{
			get { return _symbolColor; }
			set
			{
				if (_symbolColor == value)
					return;

				_symbolColor = value;
				RaisePropertyChanged("SymbolColor");
			}
		}

		/// <summary>
		/// What the model may offer for the tradable it trades.
		/// </summary>
		public abstract ISymbolModelEnablements SymbolEnablements { get; }

		/// <summary>
		/// Calls the <see cref="ISymbolModelVisitor.Visit(SymbolModel)"/> overload of
		/// <paramref name="visitor"/> that matches the model's type.
		/// </summary>
		public abstract void AcceptVisitor(ISymbolModelVisitor visitor);
	}
}
