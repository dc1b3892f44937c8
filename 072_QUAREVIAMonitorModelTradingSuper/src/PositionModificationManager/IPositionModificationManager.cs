using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.PositionModificationManager
{
    /// <summary>
    /// Liquidation and reversal are applied only to the position of the given speculation type.
    /// </summary>
    internal interface IPositionModificationManager
    {
        #region Methods

        /// <summary>
        /// Liquidates position for symbol and order speculation type
        /// </summary>
        /// <param name="symbolId">Symbol id</param>
        /// <param name="orderSpeculationType">Order speculation type</param>
        void LiquidatePosition(SymbolId symbolId, OrderSpeculationType orderSpeculationType);

        /// <summary>
        /// Reverses position for symbol and order speculation type
        /// </summary>
        /// <param name="symbolId">Symbol id</param>
        /// <param name="orderSpeculationType">Order speculation type</param>
        void ReversePosition(SymbolId symbolId, OrderSpeculationType orderSpeculationType);

        #endregion
    }
}
