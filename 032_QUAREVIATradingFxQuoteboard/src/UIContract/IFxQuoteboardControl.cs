/*
 * UI-side contract. Attach binds the control to a data source and a trading state source, and
 * Synchronize, Refresh, SetPreferences and the On notifications then update it. User actions come
 * back out as events. Many of these events carry an int in DataEventArgs, and others use their own
 * argument types, such as symbol entry, order size change and order placement.
 */
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Trading.FxQuoteboard.ControllerContract;
using QUAREVIA.Trading.FxQuoteboard.ControllerContract.Preferences;

using System;

namespace QUAREVIA.Trading.FxQuoteboard.UIContract
{
	public interface IFxQuoteboardControl
	{
		void Attach(IFxQuoteboardDataSource dataSource, IFxQuoteboardTradingStateSource tradingStateSource);
		void Synchronize();
		void Refresh();
		/// <summary>
		/// The index is a data-source row index, and GetFocusedRowIndex is nullable, so callers
		/// must handle the case with no index.
		/// </summary>
		void SetFocusedRow(int dataSourceRowIndex);
		int? GetFocusedRowIndex();
		void StartSymbolEditing();
		/// <summary>
		/// Applies symbol display, card size and the selection-before-trading flag together in one
		/// call.
		/// </summary>
		void SetPreferences(SymbolDisplay symbolDisplay, CardSize cardSize, bool isSelectionBeforeTradingRequired);
		void OnTradingEnablementChanged();
		void OnTradingAccountChanged();
		void OnTradingAllowanceChanged();
		void OnTradingPreferencesChanged();

		event EventHandler<EventArgs> FocusedRowChanged;

		event EventHandler<EventArgs> RowAdditionRequested;
		event EventHandler<DataEventArgs<int>> InsertNewRowRequested;
		event EventHandler<DataEventArgs<int>> RowRemovalRequested;
		event EventHandler<SymbolEnteredEventArgs> SymbolEntered;

		event EventHandler<DataEventArgs<int>> PriceToMarketRequested;
		event EventHandler<DataEventArgs<int>> PriceIncreaseRequested;
		event EventHandler<DataEventArgs<int>> PriceDecreaseRequested;

		event EventHandler<OrderSizeChangeRequestedEventArgs> OrderSizeChangeRequested;
		event EventHandler<DataEventArgs<int>> OrderSizeResetRequested;

		event EventHandler<OrderPlacementRequestedEventArgs> OrderPlacementRequested;

		event EventHandler OpenPortfolioDialogRequested;
		event EventHandler OpenTradingPreferencesDialogRequested;
		event EventHandler CreateNewPortfolioRequested;
		event EventHandler<DataEventArgs<string>> OpenPortfolioRequested;
	}
}
