using System;

namespace QUAREVIA.Trading.FxQuoteboard.UIContract
{
	/// <summary>
	/// A symbol typed into the board's editor, and the data source row it was typed in.
	/// </summary>
	public sealed class SymbolEnteredEventArgs : EventArgs
	{
		public SymbolEnteredEventArgs(string symbol, int dataSourceRowIndex)
		{
			Symbol = symbol;
			DataSourceRowIndex = dataSourceRowIndex;
		}

		public string Symbol { get; private set; }

		public int DataSourceRowIndex { get; private set; }
	}
}
