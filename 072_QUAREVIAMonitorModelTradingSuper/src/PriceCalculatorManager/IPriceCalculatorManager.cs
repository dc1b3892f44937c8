/*
 * Manages per-symbol, per-price-type contract price calculators and their custom prices. Symbols
 * are added, removed and replaced; Dom depth, compression, enablement and column changes are
 * forwarded; custom prices can be set from text, computed from a price key, queried, and reset per
 * side or all at once.
 */
using System;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.PriceCalculatorManager
{
    internal interface IPriceCalculatorManager : IDisposable
    {
        #region Events

        /// <summary>
        /// Carries the symbol and price type whose custom price changed.
        /// </summary>
        event DataEventHandler<TypedPair<SymbolId, PriceType>> CustomPriceChanged;
        #endregion

        #region Methods

        void OnTradingEnablementChanged();

        void OnHasTradingColumnsChanged();

        void AddSymbol(SymbolId symbolId);
        
        void RemoveSymbol(SymbolId symbolId);

        void ReplaceSymbol(SymbolId symbolId);

        void ProcessDomDepthChange(SymbolId symbolId);

        void ProcessDomCompressionModeChange(SymbolId symbolId);

        IContractCustomPriceCalculator GetContractPriceCalculator(SymbolId symbolId, PriceType priceType);

        /// <summary>
        /// Takes the price as text and returns a bool result.
        /// </summary>
        bool SetCustomPrice(SymbolId symbolId, PriceType priceType, string price);

        /// <summary>
        /// Takes a nullable current price and an int count of distance steps to move from it.
        /// </summary>
        CustomPriceData GetPriceAtDistanceFromCurrent(SymbolId symbolId, PriceType priceType, double? currentDecimalPrice, int priceDeltaInDistanceSteps);

        void ResetCustomPrice(SymbolId symbolId, PriceType priceType);

        void ResetAllCustomPrices();

        CustomPriceData CalculateCustomPrice(SymbolId symbolId, PriceKey price, PriceType priceType);

        bool HasCustomPrice(SymbolId symbolId, PriceType priceType);

        #endregion
    }
}
