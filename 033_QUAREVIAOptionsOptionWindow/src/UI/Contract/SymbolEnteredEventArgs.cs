/*
 * Event data for an entered symbol; AdjacentStrikesCount stays null when the caller does not pass
 * a count.
 */
using System;

namespace QUAREVIA.Options.OptionWindow.UI.Contract
{
	public sealed class SymbolEnteredEventArgs : EventArgs
	{
		public SymbolEnteredEventArgs(string symbol, int? adjacentStrikesCount = null)
		{
			Symbol = symbol;
			AdjacentStrikesCount = adjacentStrikesCount;
		}

		public string Symbol { get; private set; }

		public int? AdjacentStrikesCount { get; private set; }
	}
}
