using System;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Model.TradingSupervisorContract
{
	/// <summary>
	/// Provides format order size and order position functionality for specific symbol.
	/// Will raise FormatParametersChanged event if something is changed (like DecimalCode).
	/// </summary>
	public interface IOrderSizeAndPositionFormatter
	{
		/// <summary>
		/// The argument carries the symbol whose format changed. Strings formatted earlier for that
		/// symbol should be formatted again.
		/// </summary>
		event EventHandler<DataEventArgs<SymbolId>> FormatParametersChanged;

		/// <summary>
		/// Formats order size with using quarevia currency format
		/// </summary>
		/// <param name="symbolId">Identifier of the symbol.</param>
		/// <param name="orderSize">OrderSize.</param>
		/// <returns>Formatted string.</returns>
		string FormatOrderSize(SymbolId symbolId, decimal orderSize);

		/// <summary>
		/// Formats order size without using quarevia currency label
		/// </summary>
		/// <param name="symbolId">Identifier of the symbol.</param>
		/// <param name="orderSize">OrderSize.</param>
		/// <returns>Formatted string.</returns>
		string FormatOrderSizePlain(SymbolId symbolId, decimal orderSize);

		/// <summary>
		/// Position volumes have their own method, separate from order sizes.
		/// </summary>
		string FormatPositionVolume(SymbolId symbolId, decimal orderSize);

		/// <summary>
		/// Reports an unparseable text by returning false instead of throwing. Read orderSize only
		/// when the call returns true.
		/// </summary>
		bool TryParseOrderSize(SymbolId symbolId, string formattedOrderSize, out decimal orderSize);

		/// <summary>
		/// Increments order size and format into string
		/// </summary>
		/// <param name="symbolId">Identifier of the symbol.</param>
		/// <param name="currentOrderSize">Current Order Size.</param>
		/// <param name="increaseDistance">Distance to order size by.</param>
		string IncrementAndFormatOrderSize(SymbolId symbolId, decimal currentOrderSize, int increaseDistance);

		/// <summary>
		/// Nullable result, so callers must handle the case where no rounded size comes back.
		/// </summary>
		decimal? RoundOrderSize(SymbolId symbolId, decimal orderSize);
	} // interface IOrderSizeAndPositionFormatter
} // namespace QUAREVIA.Monitor.Model.TradingSupervisorContract
