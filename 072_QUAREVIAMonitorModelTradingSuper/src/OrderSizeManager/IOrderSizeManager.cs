using System;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderSizeManager
{
    /// <summary>
    /// Keeps the order size for each symbol and trading entity type and raises OrderSizeChanged
    /// when it changes.
    /// </summary>
    internal interface IOrderSizeManager : IArchiveSerializable, IDisposable
    {
        #region Events

        event DataEventHandler<TypedPair<SymbolId, TradingEntityType>> OrderSizeChanged;
  
        #endregion

        #region Methods

        /// <summary>
        /// When toGetNextCustomOrderSize is true the next custom size is returned instead of the
        /// current one.
        /// </summary>
        decimal GetOrderSize(SymbolId symbolId, TradingEntityType tradingEntityType, bool toGetNextCustomOrderSize = false);

        decimal GetDefaultOrderSize(SymbolId symbolId);

        decimal GetSecondaryDefaultOrderSize(SymbolId symbolId);

        /// <summary>
        /// Moves the size by increaseDistance steps from the given text and returns it formatted.
        /// </summary>
        string IncrementAndFormatOrderSize(SymbolId symbolId, TradingEntityType tradingEntityType, string currentOrderSizeText, int increaseDistance);

        /// <summary>
        /// Returns false when the text is not accepted as a size.
        /// </summary>
        bool SetOrderSize(SymbolId symbolId, TradingEntityType tradingEntityType, string orderSizeText);

        void SetOrderSize(SymbolId symbolId, TradingEntityType tradingEntityType, decimal newOrderSize);

        void ResetOrderSize(SymbolId symbolId, TradingEntityType tradingEntityType);

        void UpdateDefaultOrderSize();

        /// <summary>
        /// Sets default order sizes for symbol
        /// </summary>
        /// <param name="symbolId">Symbol Id</param>
        void AddSymbol(SymbolId symbolId);

        /// <summary>
        /// Removes symbol from manager
        /// </summary>
        /// <param name="symbolId">Symbol id for remove</param>
        void RemoveSymbol(SymbolId symbolId);

        /// <summary>
        /// Replaces symbol
        /// </summary>
        /// <param name="symbolId">Symbol id for replace</param>
        /// <param name="isNewSymbolEntered">True if new symbol has been entered, false otherwise</param>
        void ReplaceSymbol(SymbolId symbolId, bool isNewSymbolEntered);

        /// <summary>
        /// Sets account for order size termination
        /// </summary>
        /// <param name="accountId">Account Id</param>
        void SetAccount(AccountId accountId);
        #endregion
    }
}
